// Stand-in for Unity's UnityEngine.SceneManagement (the engine is not rebuilt here): the scenes in the build are the public BuildScenes list; a load completes on the next frame.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Scenes are records kept in a list and looked up by handle. Handle 1 is the fixed
    /// DontDestroyOnLoad scene, and loaded scenes take handles from 2 up, so a Scene holding 0 is
    /// invalid. The first build scene opens lazily, the first time the active handle is read.
    /// LoadSceneAsync only queues a load; RunPendingLoads carries it out at the start of the next
    /// frame. There a Single load destroys the root objects that are not kept and replaces every
    /// loaded scene, while an Additive one adds a scene and leaves the active one as it was.
    /// </summary>
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        private readonly int _handle;

        internal Scene(int handle)
        {
            _handle = handle;
        }

        public int handle
        {
            get { return _handle; }
        }

        public string name
        {
            get { return Data == null ? null : Data.name; }
        }

        public string path
        {
            get { return Data == null ? null : Data.path; }
        }

        public int buildIndex
        {
            get { return Data == null ? -1 : Data.buildIndex; }
        }

        public bool isLoaded
        {
            get { return Data != null && Data.loaded; }
        }

        private SceneManager.SceneData Data
        {
            get { return SceneManager.Get(_handle); }
        }

        public bool IsValid()
        {
            return Data != null;
        }

        public static bool operator ==(Scene lhs, Scene rhs)
        {
            return lhs._handle == rhs._handle;
        }

        public static bool operator !=(Scene lhs, Scene rhs)
        {
            return lhs._handle != rhs._handle;
        }

        public override bool Equals(object other)
        {
            return other is Scene && (Scene)other == this;
        }

        public override int GetHashCode()
        {
            return _handle;
        }
    }

    public static class SceneManager
    {
        internal class SceneData
        {
            public int handle;
            public string name;
            public string path;
            public int buildIndex;
            public bool loaded;
        }

        private class PendingLoad
        {
            public AsyncOperation operation;
            public int buildIndex;
            public LoadSceneMode mode;
        }

        internal const int DontDestroyOnLoadHandle = 1;
        private static readonly SceneData _dontDestroyOnLoad = new SceneData { handle = DontDestroyOnLoadHandle, name = "DontDestroyOnLoad", path = "", buildIndex = -1, loaded = true };
        private static readonly List<SceneData> _loaded = new List<SceneData>();
        private static readonly List<PendingLoad> _pending = new List<PendingLoad>();
        private static int _nextHandle = 2;
        private static SceneData _active;

        /// <summary>The scenes in the build, as paths or names; the index is the build index. Set by the example or a test.</summary>
        public static List<string> BuildScenes = new List<string> { "Main" };

        /// <summary>The handle new GameObjects take; the first build scene is loaded when none is.</summary>
        internal static int ActiveHandle
        {
            get
            {
                EnsureStarted();
                return _active.handle;
            }
        }

        private static void EnsureStarted()
        {
            if (_active == null) _active = Open(0);
        }

        internal static SceneData Get(int handle)
        {
            if (handle == DontDestroyOnLoadHandle) return _dontDestroyOnLoad;
            return _loaded.Find(s => s.handle == handle);
        }

        private static SceneData Open(int buildIndex)
        {
            // Only the lazy first open can reach the fallback, when BuildScenes is empty, because
            // LoadSceneAsync rejects indexes out of range. The scene then is named Main with build
            // index 0, a fallback Unity does not have.
            string entry = buildIndex < BuildScenes.Count ? BuildScenes[buildIndex] : "Main";
            SceneData data = new SceneData { handle = _nextHandle++, name = Path.GetFileNameWithoutExtension(entry), path = entry, buildIndex = buildIndex, loaded = true };
            _loaded.Add(data);
            return data;
        }

        public static Scene GetActiveScene()
        {
            return new Scene(ActiveHandle);
        }

        /// <summary>The loaded scene of that name, or an invalid Scene.</summary>
        public static Scene GetSceneByName(string name)
        {
            EnsureStarted();
            SceneData data = _loaded.Find(s => s.name == name || s.path == name);
            return new Scene(data == null ? 0 : data.handle);
        }

        /// <summary>By name or path in BuildScenes; null (with an error) when absent.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            int index = BuildScenes.FindIndex(s => s == sceneName || Path.GetFileNameWithoutExtension(s) == sceneName);
            if (index < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            return LoadSceneAsync(index, mode);
        }

        /// <summary>The operation is done on the next frame.</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= BuildScenes.Count)
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            AsyncOperation op = new AsyncOperation();
            _pending.Add(new PendingLoad { operation = op, buildIndex = sceneBuildIndex, mode = mode });
            return op;
        }

        /// <summary>Called by EngineLoop at the start of a frame.</summary>
        internal static void RunPendingLoads()
        {
            foreach (PendingLoad load in _pending.ToArray())
            {
                _pending.Remove(load);
                if (load.mode == LoadSceneMode.Single)
                {
                    foreach (GameObject go in GameObject.all.ToArray())
                    {
                        // Kept: the DontDestroyOnLoad scene, prefabs, and objects flagged DontSave (Unity does not unload those).
                        bool kept = go.sceneHandle == DontDestroyOnLoadHandle || go.isAsset || Resources.Assets.ContainsValue(go)
                            || (go.hideFlags & HideFlags.DontSave) == HideFlags.DontSave;
                        if (go.transform.parent == null && !kept) go.DestroyNow();
                    }
                    _loaded.Clear();
                    _active = Open(load.buildIndex);
                }
                else
                {
                    EnsureStarted();
                    Open(load.buildIndex);
                }
                load.operation.Complete();
            }
        }
    }

    public static class SceneUtility
    {
        /// <summary>The BuildScenes entry at that index, or an empty string.</summary>
        public static string GetScenePathByBuildIndex(int buildIndex)
        {
            List<string> scenes = SceneManager.BuildScenes;
            return buildIndex >= 0 && buildIndex < scenes.Count ? scenes[buildIndex] : "";
        }
    }
}
