// Stand-in for Unity's message dispatch (the engine is not rebuilt here): finds Awake, OnEnable, Update... by name through reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<(Type, string, int), MethodInfo> _cache = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>The most derived declaration of that name taking argc parameters, private ones too; null when none.</summary>
        internal static MethodInfo Find(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            MethodInfo found;
            lock (_cache)
            {
                if (_cache.TryGetValue(key, out found)) return found;
            }
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name == name && m.GetParameters().Length == argc && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
            }
            lock (_cache)
            {
                _cache[key] = found;
            }
            return found;
        }

        /// <summary>Calls the method when the object has it; an exception inside is logged. Returns what the method returned.</summary>
        internal static object Call(Object target, string name, params object[] args)
        {
            MethodInfo m = Find(target.GetType(), name, args.Length);
            return m == null ? null : Invoke(target, m, args);
        }

        private static object Invoke(Object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        /// <summary>SendMessage's call: the one-parameter form with the value, else the parameterless one. False when neither exists.</summary>
        internal static bool CallWithValue(Object target, string name, object value)
        {
            MethodInfo m = Find(target.GetType(), name, 1);
            if (m != null)
            {
                Invoke(target, m, new[] { value });
                return true;
            }
            m = Find(target.GetType(), name, 0);
            if (m == null) return false;
            Invoke(target, m, new object[0]);
            return true;
        }

        /// <summary>Awake once, then OnEnable when enabled; called when the component's object is active.</summary>
        internal static void Awaken(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            Behaviour b = c as Behaviour;
            if (b != null && b.enabled && !c.destroyed && c.gameObject.activeInHierarchy) Enable(b);
        }

        internal static void Enable(Behaviour b)
        {
            if (!b.awoken)
            {
                Awaken(b);
                return;
            }
            if (b.onEnabled) return;
            b.onEnabled = true;
            Call(b, "OnEnable");
        }

        internal static void Disable(Component c)
        {
            if (!c.onEnabled) return;
            c.onEnabled = false;
            Call(c, "OnDisable");
        }

        internal static void DestroyCallbacks(Component c)
        {
            if (c.destroyed) return;
            Disable(c);
            if (c.awoken) Call(c, "OnDestroy");
            EngineLoop.Forget(c);
        }

        /// <summary>Runs the callbacks when SetActive or a new parent changed whether the object is active in the hierarchy.</summary>
        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was == now) return;
            if (now) Activate(go);
            else Deactivate(go);
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (!c.destroyed) Awaken(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) Activate(child.gameObject);
            }
        }

        /// <summary>OnDisable on the enabled behaviours of the object and its children; their coroutines stop.</summary>
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                Disable(c);
                if (c is MonoBehaviour) EngineLoop.StopCoroutines((MonoBehaviour)c, null);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
            }
        }

        /// <summary>Start before the first Update; a Start that returns IEnumerator runs as a coroutine.</summary>
        internal static void Start(MonoBehaviour mb)
        {
            mb.started = true;
            IEnumerator routine = Call(mb, "Start") as IEnumerator;
            if (routine != null && !mb.destroyed) mb.StartCoroutine(routine);
        }
    }
}
