/*
 * Base class for components built from a prefab that FactoryPrefabAttribute describes on the
 * concrete type. GetInstance spawns the object from the pool, makes sure the component exists,
 * then names, parents and optionally places the object, and finally calls InitObject. Subclasses
 * shape this process through GetParent and InitObject.
 */
using System;
using System.Reflection;
using Quarelio.Common;
using Quarelio.Unity;
using UnityEngine;
using Quarelio.Unity.Core;
using Quarelio.Linq;

namespace Quarelio.Unity.Patterns {
	public abstract class FactoryPrefab<T> : QuarelioComponent where T : FactoryPrefab<T> {

		public static T GetInstance() {
			GameObject obj = null;
			T instance = default(T);
			// Without the attribute nothing is spawned, and null is returned.
			bool isExists = Attribute.IsDefined(typeof(T), typeof(FactoryPrefabAttribute));
			if (isExists) {
				FactoryPrefabAttribute attr = (FactoryPrefabAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(FactoryPrefabAttribute));
				try {
					obj = ObjectPool.Spawn(attr.ResourcePath);
					instance = obj.GetComponent<T>();
					if (instance == null)
						instance = obj.AddComponent<T>();
					obj.name = attr.Name ?? typeof(T).Name;
					if (instance.GetParent() != null) {
						obj.SetParent(instance.GetParent());
					}
					// Local scale and position are set after parenting, so both are relative to
					// the new parent.
					if (attr.IsNeedUpdate) {
						obj.transform.localScale = attr.Scale;
						obj.transform.localPosition = attr.Position;
					}
					instance.InitObject();
				} catch (Exception e) {
					Log.Error ("Could not instantiate FactoryPrefabAttribute even though prefab attribute was set: " + e.Message + "\n" + e.StackTrace);
					// Any throw, such as a null spawn result reaching GetComponent, is logged,
					// destroys any spawned object and yields null.
					if (obj != null) Destroy(obj);
					instance = default(T);
				}
			}
			return instance;
		}

		protected virtual Transform GetParent() {
			return null;
		}

		protected virtual void InitObject() {
		}
	}
}
