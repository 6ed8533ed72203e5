/*
 * Chooses and applies the display language. initialization picks an index, from the system
 * language on the first play or from the saved setup otherwise. setLanguageBySetting looks that
 * index up in LanguageService and passes the result to changeLanguage. changeLanguage sets the
 * service's language and refreshes the UI texts and every active LanguageText and LanguageSprite.
 * getLanguage fetches a localized string by key and fills in numbered placeholders.
 */
using UnityEngine;
using Language;

namespace NORDEREN
{
	public class LanguageManager : PersistentSingleton<LanguageManager>
	{
		/// <summary>
		/// Index into LanguageService.Instance.Languages; 0 is the fallback for any system language
		/// not listed in SetLanguageByArea.
		/// </summary>
		public int languageIndex = 0;
		void Start ()
		{
			
		}

		public void OnChangeLanguage ()
		{
			
		}

		void SetLanguageByArea(){
			SystemLanguage language = Application.systemLanguage;
			MonoBehaviour.print ("SystemLanguage:" + language.ToString ());
			// Chinese and ChineseSimplified both map to 1, and Thai maps to 11 and Italian to 12,
			// so no system language yields 10.
			if (language == SystemLanguage.Chinese) {
				languageIndex = 1;
			} else if (language == SystemLanguage.ChineseSimplified) {
				languageIndex = 1;
			} else if (language == SystemLanguage.ChineseTraditional) {
				languageIndex = 2;
			} else if (language == SystemLanguage.Portuguese) {
				languageIndex = 3;
			} else if (language == SystemLanguage.German) {
				languageIndex = 4;
			} else if (language == SystemLanguage.French) {
				languageIndex = 5;
			} else if (language == SystemLanguage.Spanish) {
				languageIndex = 6;
			} else if (language == SystemLanguage.Russian) {
				languageIndex = 7;
			} else if (language == SystemLanguage.Arabic) {
				languageIndex = 8;
			} else if (language == SystemLanguage.Japanese) {
				languageIndex = 9;
			} else if (language == SystemLanguage.Thai) {
				languageIndex = 11;
			} else if (language == SystemLanguage.Italian) {
				languageIndex = 12;
			} else {
				languageIndex = 0;
			}
		}

		public void initialization (SetupObj setup)
		{
			// A playCount of zero or less triggers detection, and the detected index is written
			// into setup so the next line reads it back; otherwise the stored setup.languageIndex
			// is used.
			if (setup.playCount <= 0) {
				SetLanguageByArea ();
				setup.languageIndex = languageIndex;
			}
			languageIndex = setup.languageIndex;
			setLanguageBySetting (languageIndex);
		}

		public void setLanguageBySetting (int index)
		{
			languageIndex = index;
			// The index must be valid for the Languages collection, and the change is applied
			// through the singleton instance.
			LanguageManager.Instance.changeLanguage (LanguageService.Instance.Languages [index]);
		}

		public void changeLanguage (LanguageInfo language)
		{
			LanguageService.Instance.Language = language;
			UIManager.Instance ().SetLanguageTexts ();
			// Only finds active objects; inactive texts and sprites outside the canvas (which
			// SetLanguageTexts covers) keep the old language until they refresh themselves.
			LanguageText[] LanguageTexts = GameObject.FindObjectsOfType<LanguageText> ();
			for (int i = 0; i < LanguageTexts.Length; i++) {
				LanguageTexts [i].OnChangeLanguage ();
			}
			LanguageSprite[] LanguageSprites = GameObject.FindObjectsOfType<LanguageSprite> ();
			for (int i = 0; i < LanguageSprites.Length; i++) {
				// Sprites receive the numeric index rather than the LanguageInfo.
				LanguageSprites [i].ChangeLanguage (languageIndex);
			}
		}

		public string getLanguage (string key, params string[] replaces)
		{
			string result = LanguageService.Instance.GetFromFile ("languageData", key, key);
			if (replaces != null && replaces.Length > 0) {
				// Placeholders are replaced in order: "{0} of {1}" with "3" and "5" gives "3 of
				// 5". A replacement that itself contains a later placeholder such as "{1}" is
				// replaced again in the next pass.
				for (int i = 0; i < replaces.Length; i++) {
					result = result.Replace ("{" + i + "}", replaces [i]);
				}
			}
			return result;
		}

		void Update ()
		{
			
		}
	}
}
