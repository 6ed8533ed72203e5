/*
 * Keeps named key/value saves as JSON files under the app's persistent data path. CreateQuickSave
 * hands back one cached instance per name, stored in name.txt. Setters write values as strings
 * into an in-memory JSON object, Save writes that object to disk, and Load replaces it from disk,
 * so values set before Load are lost. Getters read through SimpleJSON's conversions and also work
 * before Load, on an empty object.
 */
using System.IO;
using System.Collections.Generic;
using SimpleJSON;

namespace NORDEREN
{
     public class QuickSave
    {
        private string SaveFile = "saveData.txt";   //存储文件

        private static string SaveDir = UnityEngine.Application.persistentDataPath;  //存储目录
        private JSONNode save_json;  //用于字典存储
        /// <summary>
        /// Static cache keyed by save name; CleanAllSave reaches only saves created through this
        /// cache.
        /// </summary>
        private static Dictionary<string, QuickSave> cache_save = new Dictionary<string, QuickSave>();


        public static QuickSave CreateQuickSave(string name)
        {
            if (cache_save.ContainsKey(name))
            {
                return cache_save[name];
            }
            QuickSave s = new QuickSave();
            s.SaveFile = name + ".txt";
            cache_save.Add(name, s);
            return s;
        }
        // delete all
        public static void CleanAllSave()
        {
            foreach (QuickSave s in cache_save.Values)
            {
                // Only the files are removed; each instance's in-memory values stay, so a later
                // Save writes them back.
                s.DeleteAll();
            }
        }

        public void Save()
        {
            if (save_json == null)
                save_json = new JSONClass();
            save_json.SaveToFile(SaveDir + "/" + SaveFile);
        }

        public void DeleteAll()
        {
            string path = SaveDir + "/" + SaveFile;
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        public void SetBool(string key, bool value)
        {
            // bool.ToString gives "True" or "False", which GetBool reads back through AsBool.
            SetProperty(key, value.ToString());
        }

        public void SetInt(string key, int value)
        {
            SetProperty(key, value.ToString());
        }

        public void SetLong(string key, long value)
        {
            SetProperty(key, value.ToString());
        }

        public void SetString(string key, string value)
        {
            SetProperty(key, value);
        }

        private void SetProperty(string key, string value)
        {
            if (save_json == null)
                save_json = new JSONClass();
            save_json[key] = value;
        }

        //load from file
        public void Load()
        {
            string path = SaveDir + "/" + SaveFile;
            if (!File.Exists(path))
            {
                // A missing file starts an empty object rather than failing.
                save_json = new JSONClass();
                return;
            }
            save_json = JSONNode.LoadFromFile(path);

        }

        public string GetString(string key)
        {
            return GetPropertyASNode(key).AsString;
        }

        public int GetInt(string key)
        {
            return GetPropertyASNode(key).AsInt;
        }

        public long GetLong(string key)
        {
            return GetPropertyASNode(key).AsLong;
        }

        public bool GetBool(string key)
        {
            return GetPropertyASNode(key).AsBool;
        }

        /// <summary>
        /// Creates the object lazily so that reads before Load or before any set never meet null; a
        /// missing key yields whatever the JSON indexer returns for it.
        /// </summary>
        private JSONNode GetPropertyASNode(string key)
        {
            if (save_json == null)
                save_json = new JSONClass();
            return save_json[key];
        }

    }

}
