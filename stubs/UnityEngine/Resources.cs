// Stand-in for Unity's Resources, TextAsset, AssetBundle and SceneManager. Prefabs are plain view
// files (Resources/<path>.prefab.json) and scenes plain scene files
// (Resources/Scenes/<Name>.scene.json), built by ViewLoader; missing art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; private set; }
        public byte[] bytes { get; private set; }
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; bytes = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] data) { bytes = data; text = Encoding.UTF8.GetString(data); }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static string Root { get { return Path.Combine(Application.dataPath, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            string key = type.Name + ":" + path;
            if (cache.TryGetValue(key, out Object hit) && hit) return hit;
            Object found = Find(path, type);
            if (found != null) cache[key] = found;
            return found;
        }

        static Object Find(string path, Type type)
        {
            string file = Path.Combine(Root, path);
            if (type == typeof(TextAsset))
            {
                foreach (string ext in new[] { ".txt", ".json", ".bytes", ".csv", ".xml" })
                    if (File.Exists(file + ext)) return new TextAsset(File.ReadAllBytes(file + ext)) { name = Path.GetFileName(path) };
                return null;
            }
            if (File.Exists(file + ".prefab.json") && (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
            {
                GameObject go = ViewLoader.LoadPrefab(File.ReadAllText(file + ".prefab.json"));
                return typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : go;
            }
            if (type != typeof(Object) && typeof(Object).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
                return ViewLoader.Placeholder(type, Path.GetFileName(path));
            return null;
        }

        /// <summary>
        /// Nothing is unloaded in this stub and the cache keeps every loaded object, whereas Unity
        /// frees assets that are no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }

    /// <summary>A bundle here is a view file's bytes: its main asset is the prefab they describe.</summary>
    public class AssetBundle : Object
    {
        public Object mainAsset { get; private set; }
        public static AssetBundle LoadFromMemory(byte[] data) { return new AssetBundle { mainAsset = ViewLoader.LoadPrefab(Encoding.UTF8.GetString(data)) }; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>As in Unity, the load happens at the start of the next frame.</summary>
        public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName)._progress = 0.9f; }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            op.onActivate = () => Load(sceneName);
            UnityHost.operations.Add(op);
            return op;
        }

        /// <summary>Stand-in API: builds the scene's root objects from its plain file now.</summary>
        public static void Load(string sceneName)
        {
            string file = Path.Combine(Resources.Root, "Scenes", sceneName + ".scene.json");
            if (!File.Exists(file)) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: no " + file); return; }
            UnityHost.SwapScene(ViewLoader.LoadScene(File.ReadAllText(file)));
        }
    }
}
