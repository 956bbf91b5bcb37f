// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes built in code from a registry, written for this game's scripts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0 }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string pending;
        static LoadSceneMode pendingMode;
        static AsyncOperation pendingOp;

        // Non-Unity feed: build creates the scene's objects.
        public static void register(string name, Action build) { scenes[name] = build; }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            pending = sceneName;
            pendingMode = mode;
            pendingOp = null;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            LoadScene(sceneName, mode);
            return pendingOp = new AsyncOperation();
        }

        // At the start of a frame: destroys the scene's objects (but DontDestroyOnLoad ones), then builds the new scene.
        internal static void LoadPending()
        {
            if (pending == null || (pendingOp != null && !pendingOp.allowSceneActivation)) return;
            string name = pending;
            AsyncOperation op = pendingOp;
            pending = null;
            pendingOp = null;
            if (!scenes.TryGetValue(name, out Action build))
            {
                // The name is checked only here, when the load runs at the start of a frame; Unity
                // reports a scene missing from the build settings as soon as LoadScene is called.
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            if (pendingMode == LoadSceneMode.Single)
                foreach (GameObject g in Player.objects.ToArray())
                    if (g && g.transform.parent == null && !g.keepOnLoad) Object.DestroyNow(g);
            try { build(); }
            catch (Exception e) { Debug.LogException(e); }
            if (op != null) op.done = true;
        }

        internal static void Reset()
        {
            scenes.Clear();
            pending = null;
            pendingOp = null;
        }
    }
}
