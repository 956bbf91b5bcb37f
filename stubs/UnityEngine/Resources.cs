// Stand-in for UnityEngine (Unity engine): Resources (a registry plus shipped text files), TextAsset, AsyncOperation, written for this game's scripts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal int readyFrame;
        internal bool done;
        public bool isDone { get { return done || (readyFrame > 0 && Time.frameCount >= readyFrame); } }
        public float progress { get { return isDone ? 1f : 0.9f; } }
        public bool allowSceneActivation { get; set; } = true;
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object loaded;
        public Object asset { get { return isDone ? loaded : null; } }
    }

    public class TextAsset : Object
    {
        string content = "";
        byte[] data;
        internal TextAsset(string name, byte[] bytes, string text) { this.name = name; data = bytes; content = text; }
        public string text { get { return content; } }
        public override string ToString() { return content; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        // Non-Unity feed: makes asset loadable at path; a GameObject becomes a prefab kept out of the scene.
        public static void register(string path, Object asset)
        {
            if (asset is GameObject go) go.MarkAsset();
            assets[path.Trim('/')] = asset;
        }

        internal static IEnumerable<Object> Registered() { return assets.Values.ToArray(); }
        internal static void Reset() { assets.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            path = path.Trim('/');
            if (!assets.TryGetValue(path, out Object a)) a = LoadText(path);
            if (a == null) return null;
            if (systemTypeInstance.IsInstanceOfType(a)) return a;
            if (a is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
            return null;
        }

        public static Object[] LoadAll(string path)
        {
            string folder = path.Trim('/');
            string prefix = folder == "" ? "" : folder + "/";
            // Only registered assets and text files already read by Load are listed, so a shipped
            // file that was never loaded is missing, unlike Unity, which returns every asset in
            // the folder.
            return assets.Where(p => p.Key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)).Select(p => p.Value).ToArray();
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            // The asset is loaded at once and only withheld until the next frame, while Unity
            // loads it in the background and finishes after a varying number of frames.
            return new ResourceRequest { loaded = Load<T>(path), readyFrame = Time.frameCount + 1 };
        }

        /// <summary>
        /// Nothing is unloaded here, and the operation is done at once; Unity's operation frees
        /// unreferenced assets and completes on a later frame.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { done = true }; }

        // A text file shipped under <app>/Resources/<path>.<any extension>; kept once read.
        static TextAsset LoadText(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
                .FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), Path.GetFileName(path), StringComparison.OrdinalIgnoreCase));
            if (file == null) return null;
            var t = new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file), File.ReadAllText(file));
            assets[path] = t;
            return t;
        }
    }
}
