using UnityEngine;

namespace Quarelio.Linq
{
    public static class GameObjectExtension
    {
        /// <summary>
        /// The object's component of type T, added when it has none.
        /// </summary>
        public static T AddOrGetComponent<T>(this GameObject gameObject) where T : Component
        {
            var component = gameObject.GetComponent<T>();
            if (component == null) component = gameObject.AddComponent<T>();
            return component;
        }

        /// <summary>
        /// Parents the object's transform, keeping its local position, rotation and scale.
        /// </summary>
        public static void SetParent(this GameObject gameObject, Transform parent)
        {
            gameObject.transform.SetParent(parent, false);
        }
    }
}
