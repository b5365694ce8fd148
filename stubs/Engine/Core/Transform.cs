// Stand-in for Unity's UnityEngine.Transform (the engine is not rebuilt here): hierarchy, sibling order, local and plain world values.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private Transform _parent;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);

        internal Transform()
        {
        }

        /// <summary>A RectTransform taking this one's place: same parent slot, children and values.</summary>
        internal void TakeOver(Transform old)
        {
            _parent = old._parent;
            if (_parent != null) _parent.children[_parent.children.IndexOf(old)] = this;
            children = old.children;
            foreach (Transform child in children) child._parent = this;
            localPosition = old.localPosition;
            localRotation = old.localRotation;
            localScale = old.localScale;
        }

        /// <summary>Parents a new root without callbacks (for a clone being built).</summary>
        internal void AddChildSilently(Transform child)
        {
            child._parent = this;
            children.Add(child);
        }

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return _parent == null ? this : _parent.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        /// <summary>Moves under the new parent (null: to the scene root); with worldPositionStays the world values are kept.</summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == _parent) return;
            for (Transform t = parent; t != null; t = t._parent)
            {
                if (t == this) return;
            }
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            if (_parent != null)
            {
                gameObject.sceneHandle = root.gameObject.sceneHandle;
                _parent.children.Remove(this);
            }
            _parent = parent;
            if (parent != null) parent.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 p = parent == null ? new Vector3(1f, 1f, 1f) : parent.lossyScale;
                localScale = new Vector3(scale.x / p.x, scale.y / p.y, scale.z / p.z);
            }
            Lifecycle.ActiveChanged(gameObject, wasActive);
        }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Inverse(_parent.rotation) * value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
        }

        /// <summary>
        /// The world point is built from the world rotation and the per-axis product of local
        /// scales. Unity applies the full chain of parent matrices instead, so the two give
        /// different results when a rotated child sits under a non-uniformly scaled parent.
        /// </summary>
        public Vector3 TransformPoint(Vector3 point)
        {
            return position + rotation * Vector3.Scale(lossyScale, point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = Inverse(rotation) * (point - position);
            Vector3 s = lossyScale;
            return new Vector3(p.x / s.x, p.y / s.y, p.z / s.z);
        }

        private static Quaternion Inverse(Quaternion q)
        {
            return new Quaternion(-q.x, -q.y, -q.z, q.w);
        }

        /// <summary>The index among the parent's children, or among the root objects of the scene.</summary>
        public int GetSiblingIndex()
        {
            return Siblings().IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            List<Transform> siblings = Siblings();
            siblings.Remove(this);
            siblings.Insert(System.Math.Max(0, System.Math.Min(index, siblings.Count)), this);
            if (_parent != null)
            {
                _parent.children = siblings;
                return;
            }
            // Roots keep their order in the list of all objects.
            foreach (Transform t in siblings) GameObject.all.Remove(t.gameObject);
            foreach (Transform t in siblings) GameObject.all.Add(t.gameObject);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(Siblings().Count - 1);
        }

        private List<Transform> Siblings()
        {
            if (_parent != null) return new List<Transform>(_parent.children);
            int scene = gameObject.sceneHandle;
            List<Transform> roots = new List<Transform>();
            foreach (GameObject go in GameObject.all)
            {
                if (go.transform._parent == null && go.sceneHandle == scene) roots.Add(go.transform);
            }
            return roots;
        }

        /// <summary>
        /// This walks a copy of the children taken at the call, so reparenting inside a foreach
        /// does not change what is visited. Unity's enumerator instead reads the live child list by
        /// index.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }
}
