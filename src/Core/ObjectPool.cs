using UnityEngine;

namespace Quarelio.Common
{
    public static class ObjectPool
    {
        /// <summary>
        /// A new instance of the prefab that Resources holds at that path.
        /// </summary>
        public static GameObject Spawn(string path)
        {
            return Object.Instantiate(Resources.Load<GameObject>(path));
        }
    }
}
