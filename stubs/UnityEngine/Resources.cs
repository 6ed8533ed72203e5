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

        /// <summary>Every prefab in the folder (sorted by name), or the one named so.</summary>
        public static Object[] LoadAll(string path) { return LoadAll<Object>(path); }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) { T one = Load<T>(path); return one == null ? new T[0] : new[] { one }; }
            return Directory.GetFiles(dir, "*.prefab.json").OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Load<T>(path.TrimEnd('/') + "/" + Path.GetFileName(f).Replace(".prefab.json", ""))).Where(o => o != null).ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
        public static void UnloadAsset(Object asset) { }
    }

    /// <summary>A bundle here is a view file's bytes: its main asset is the prefab they describe.</summary>
    public class AssetBundle : Object
    {
        public Object mainAsset { get; private set; }
        public static AssetBundle LoadFromMemory(byte[] data) { return new AssetBundle { mainAsset = ViewLoader.LoadPrefab(Encoding.UTF8.GetString(data)) }; }
        public Object LoadAsset(string name) { return mainAsset; }
        public T LoadAsset<T>(string name) where T : Object { return mainAsset as T; }
        public void Unload(bool unloadAllLoadedObjects) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static Scene active;

        public static Scene GetActiveScene() { return active; }

        /// <summary>As in Unity, the load happens at the start of the next frame.</summary>
        public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName)._progress = 0.9f; }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex.ToString()); }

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
            active = new Scene { name = sceneName };
            UnityHost.SwapScene(ViewLoader.LoadScene(File.ReadAllText(file)));
        }
    }
}
