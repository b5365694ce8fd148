// Stand-in for Unity's UnityEngine.Component and Behaviour (the engine is not rebuilt here): owner object, lookups, enabled, MissingReferenceException.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        [ThreadStatic] private static GameObject _constructingFor;
        private GameObject _gameObject;
        // Lifecycle state kept by the stand-in's loop.
        internal bool awoken;
        internal bool started;
        internal bool onEnabled;

        public Component()
        {
            // AddComponent sets the owner before the constructor runs, so field initialisers can see it.
            _gameObject = _constructingFor;
        }

        internal static Component Create(Type type, GameObject owner)
        {
            GameObject previous = _constructingFor;
            _constructingFor = owner;
            try
            {
                return (Component)Activator.CreateInstance(type, true);
            }
            finally
            {
                _constructingFor = previous;
            }
        }

        internal void Attach(GameObject owner)
        {
            _gameObject = owner;
        }

        /// <summary>As in Unity, a destroyed component throws MissingReferenceException here.</summary>
        public GameObject gameObject
        {
            get
            {
                if (destroyed) throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
                return _gameObject;
            }
        }

        public Transform transform
        {
            // A destroyed component still returns its transform here, unlike Unity, which throws
            // MissingReferenceException.
            get { return _gameObject == null ? null : _gameObject.transform; }
        }

        public override string name
        {
            get { return _gameObject == null ? base.name : _gameObject.name; }
            set
            {
                if (_gameObject == null) base.name = value;
                else _gameObject.name = value;
            }
        }

        public bool CompareTag(string tag)
        {
            return _gameObject.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return _gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        /// <summary>Destroying a component runs its OnDisable/OnDestroy and takes it off its object.</summary>
        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (this is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            Lifecycle.DestroyCallbacks(this);
            destroyed = true;
            if (_gameObject != null) _gameObject.components.Remove(this);
        }
    }

    public class MissingReferenceException : SystemException
    {
        public MissingReferenceException(string message) : base(message)
        {
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (gameObject == null || !gameObject.activeInHierarchy || destroyed) return;
                if (value) Lifecycle.Enable(this);
                else Lifecycle.Disable(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return _enabled && !destroyed && gameObject != null && gameObject.activeInHierarchy; }
        }
    }
}
