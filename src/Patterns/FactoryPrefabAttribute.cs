using System;
using UnityEngine;

namespace Quarelio.Unity.Patterns
{
    /// <summary>
    /// Names the Resources prefab that FactoryPrefab&lt;T&gt;.GetInstance makes T from.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class FactoryPrefabAttribute : Attribute
    {
        public string ResourcePath { get; }

        /// <summary>
        /// The instance's name; null gives the type's name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// When true, the instance gets Scale and Position (local).
        /// </summary>
        public bool IsNeedUpdate { get; set; }

        public Vector3 Scale { get; set; } = Vector3.one;

        public Vector3 Position { get; set; } = Vector3.zero;

        public FactoryPrefabAttribute(string resourcePath)
        {
            ResourcePath = resourcePath;
        }
    }
}
