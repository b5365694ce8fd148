using UnityEngine;

namespace Quarelio.Unity
{
    /// <summary>
    /// One shared component of type T, found in the scene or made on first use and kept across
    /// scene loads. T need not derive from Singleton; only those that do get Init.
    /// </summary>
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        /// <summary>
        /// The live instance; a destroyed one is replaced by a new one on the next read.
        /// </summary>
        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                    if (_instance == null)
                    {
                        var go = new GameObject(typeof(T).Name);
                        DontDestroyOnLoad(go);
                        // Awake runs inside AddComponent, so Init comes after it.
                        _instance = go.AddComponent<T>();
                        (_instance as Singleton<T>)?.Init();
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Runs once for each instance that Instance creates, after its Awake. No Awake is declared
        /// here, so a subclass's own Awake still runs.
        /// </summary>
        protected virtual void Init()
        {
        }
    }
}
