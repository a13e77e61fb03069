// Stand-in for the Unity engine (UnityEngine.Transform): position in a hierarchy. A parent's
// rotation and scale are ignored: a child's world position is its parent's plus its own.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform _parent;
        private Vector3 _localPosition;
        private Vector3 _localScale = Vector3.one;
        private Quaternion _rotation = Quaternion.identity;

        public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
        public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }
        public Quaternion rotation { get { return _rotation; } set { _rotation = value; } }
        public Vector3 eulerAngles { get { return _rotation.eulerAngles; } set { _rotation = Quaternion.Euler(value); } }
        public int childCount { get { return children.Count; } }

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.position + _localPosition; }
            set { _localPosition = _parent == null ? value : value - _parent.position; }
        }

        public Transform parent { get { return _parent; } }

        public Transform GetChild(int index) { return children[index]; }

        /// <summary>
        /// Moves along world axes. Unity's Translate defaults to the transform's own axes, so a
        /// rotated object moves differently there.
        /// </summary>
        public void Translate(float x, float y, float z) { position += new Vector3(x, y, z); }

        // The world position stays.
        public void SetParent(Transform parent)
        {
            var world = position;
            bool was = gameObject.activeInHierarchy;
            Attach(parent);
            position = world;
            if (was != gameObject.activeInHierarchy) EngineHost.Propagate(gameObject, !was);
        }

        internal void Attach(Transform parent)
        {
            if (_parent != null) _parent.children.Remove(this);
            _parent = parent;
            if (parent != null) parent.children.Add(this);
        }
    }
}
