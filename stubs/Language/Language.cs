// Stand-in for the localization plugin (namespace Language) that the game uses through
// LanguageManager: the list of languages, the current one, and key -> text lookups from text
// files; LanguageText and LanguageSprite refresh a Text or a sprite when the language changes.
// Texts live in Resources/languages/<code>/<file>.json, a JSON object key -> text, read through
// Resources.Load<TextAsset>("languages/<code>/<file>"). Each language is registered by the
// LanguageInfo component on its prefab (Resources/localization/<code>.prefab.json).
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;

namespace Language
{
    public class LanguageService
    {
        static LanguageService _instance;
        public static LanguageService Instance { get { return _instance ?? (_instance = new LanguageService()); } }

        /// <summary>Registered languages, in the order of LanguageInfo.order.</summary>
        public List<LanguageInfo> Languages = new List<LanguageInfo>();

        LanguageInfo _language;
        /// <summary>The current language; the first registered one until one is set.</summary>
        public LanguageInfo Language
        {
            get { return _language != null ? _language : (Languages.Count > 0 ? Languages[0] : null); }
            set { _language = value; }
        }

        readonly Dictionary<string, Dictionary<string, string>> _files = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>The text of key in the current language's file, or def when there is none.</summary>
        public string GetFromFile(string file, string key, string def)
        {
            LanguageInfo lang = Language;
            if (lang == null || key == null) return def;
            string path = "languages/" + lang.code + "/" + file;
            Dictionary<string, string> texts;
            if (!_files.TryGetValue(path, out texts))
            {
                TextAsset asset = Resources.Load<TextAsset>(path);
                texts = asset == null || string.IsNullOrWhiteSpace(asset.text)
                    ? new Dictionary<string, string>()
                    : JsonSerializer.Deserialize<Dictionary<string, string>>(asset.text);
                _files[path] = texts;
            }
            string text;
            return texts.TryGetValue(key, out text) ? text : def;
        }
    }

    /// <summary>
    /// One language, carried by its language prefab: code names the folder of its texts, order its
    /// place in LanguageService.Languages (App's load order: en_us 0, zh_cn 1, ...).
    /// </summary>
    public class LanguageInfo : MonoBehaviour
    {
        public string code;
        public int order;

        void Awake()
        {
            List<LanguageInfo> list = LanguageService.Instance.Languages;
            list.RemoveAll(l => l == null || l.code == code);
            int i = list.FindIndex(l => l.order > order);
            list.Insert(i < 0 ? list.Count : i, this);
        }
    }

    /// <summary>Shows the text of key (from file) in the Text on its object.</summary>
    public class LanguageText : MonoBehaviour
    {
        public string file = "languageData";
        public string key;

        void OnEnable() { OnChangeLanguage(); }

        public void OnChangeLanguage()
        {
            Text text = GetComponent<Text>();
            if (text != null && !string.IsNullOrEmpty(key)) text.text = LanguageService.Instance.GetFromFile(file, key, key);
        }
    }

    /// <summary>Shows sprites[language index] in the Image or SpriteRenderer on its object.</summary>
    public class LanguageSprite : MonoBehaviour
    {
        public Sprite[] sprites;

        public void ChangeLanguage(int index)
        {
            if (sprites == null || index < 0 || index >= sprites.Length) return;
            Image image = GetComponent<Image>();
            if (image != null) image.sprite = sprites[index];
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            if (sr != null) sr.sprite = sprites[index];
        }
    }
}
