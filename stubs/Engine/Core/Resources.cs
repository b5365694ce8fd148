// Stand-in for Unity's UnityEngine.Resources (the engine is not rebuilt here): the Resources folder is the public Assets table the host fills.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>Path (without extension, as Unity's Resources paths) to asset; filled by the example or a test.</summary>
        public static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();

        /// <summary>The asset at that path, or null. A GameObject found there becomes a prefab: out of the scenes, never run.</summary>
        public static Object Load(string path)
        {
            Object asset;
            if (!Assets.TryGetValue(path, out asset) || asset == null) return null;
            GameObject go = asset as GameObject;
            if (go != null && !go.isAsset && go.transform.parent == null)
            {
                if (go.activeInHierarchy) Lifecycle.Deactivate(go);
                go.isAsset = true;
            }
            return asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }
    }
}
