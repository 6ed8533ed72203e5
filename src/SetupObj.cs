/*
 * Holds player settings and guide flags in the setting QuickSave store. Save writes each field
 * under its own name, and Load reads it back.
 */
using MoreMountains.Tools;

namespace NORDEREN
{
	public class SetupObj : BasicData
	{
		public bool soundOn;

		public bool musicOn;

		public int quality;

		public int languageIndex;

		public int playCount;

		public int selectMap;

		public bool zoomGuideComplete;

		public bool maincityGuideComplete;

		public bool animalLvUpGuideComplete;

		public bool isNotification;

		QuickSave SaveUtil;

		public SetupObj ()
		{
			SaveUtil = QuickSave.CreateQuickSave ("setting");
		}

		public void Save() {
			// Sound and music are stored inverted, 0 for on and 1 for off, matching the == 0
			// checks in Load. The guide flags use the opposite, 1 for done.
			int soundOnSaveInt = soundOn ? 0 : 1;
			SaveUtil.SetInt ("soundOn", soundOnSaveInt);
				
			int musicOnSaveInt = musicOn ? 0 : 1;
			SaveUtil.SetInt ("musicOn", musicOnSaveInt);

			SaveUtil.SetInt ("languageIndex", languageIndex);

			SaveUtil.SetInt ("playCount", playCount);

			SaveUtil.SetInt ("selectMap", selectMap);

			SaveUtil.SetInt ("zoomGuideComplete", zoomGuideComplete ? 1 : 0);

			SaveUtil.SetInt ("maincityGuideComplete", maincityGuideComplete ? 1 : 0);

			SaveUtil.SetInt ("animalLvUpGuideComplete", animalLvUpGuideComplete ? 1 : 0);

			// This is the one field written with SetBool, so Load must read it with GetBool.
			SaveUtil.SetBool ("isNotification", isNotification);

			SaveUtil.SetInt ("quality", quality);

			SaveUtil.Save ();
		}

		/// <summary>
		/// Deletes every stored key but leaves the fields in memory unchanged.
		/// </summary>
		public void Clear() {
			SaveUtil.DeleteAll ();
		}

		public void Load() {
			SaveUtil.Load ();

			int soundOnInt = SaveUtil.GetInt ("soundOn");
			soundOn = soundOnInt == 0;

			int musicOnInt = SaveUtil.GetInt ("musicOn");
			musicOn = musicOnInt == 0;

			languageIndex = SaveUtil.GetInt ("languageIndex");

			playCount = SaveUtil.GetInt ("playCount");

			selectMap = SaveUtil.GetInt ("selectMap");

			zoomGuideComplete = SaveUtil.GetInt ("zoomGuideComplete") == 1;

			maincityGuideComplete = SaveUtil.GetInt ("maincityGuideComplete") == 1;

			animalLvUpGuideComplete = SaveUtil.GetInt ("animalLvUpGuideComplete") == 1;

			isNotification = SaveUtil.GetBool ("isNotification");

			quality = SaveUtil.GetInt ("quality");
		}
	}
}
