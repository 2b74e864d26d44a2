// Stand-in for Unity's UnityEngine.Transform and RectTransform: the parent/child hierarchy with local and world position, rotation (quaternions) and scale.
namespace UnityEngine
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Keeps the transform hierarchy: each Transform stores local position, rotation and scale plus
    /// parent and child links, and world values are worked out on each read by walking up the
    /// parent chain. SetParent refuses cycles, records the world values, relinks through Detach and
    /// AttachTo, restores those values when asked, moves the object into the new parent's scene and
    /// fires activation or deactivation when activeInHierarchy changes. ReplaceWith swaps a
    /// RectTransform into the same slot of the parent's children and the object's components.
    /// </summary>
    public enum Space
    {
        World = 0,
        Self = 1
    }

    /// <summary>Position, rotation and scale of an object, relative to its parent.</summary>
    public class Transform : Component, IEnumerable
    {
        internal Vector3 _localPosition = Vector3.zero;
        internal Quaternion _localRotation = Quaternion.identity;
        internal Vector3 _localScale = Vector3.one;
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();

        public Vector3 localPosition
        {
            get => _localPosition;
            set => _localPosition = value;
        }

        public Quaternion localRotation
        {
            get => _localRotation;
            set => _localRotation = Quaternion.Normalize(value);
        }

        public Vector3 localScale
        {
            get => _localScale;
            set => _localScale = value;
        }

        public Vector3 localEulerAngles
        {
            get => _localRotation.eulerAngles;
            set => _localRotation = Quaternion.Euler(value);
        }

        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
            set => _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => _localRotation = Quaternion.Normalize(_parent == null ? value : Quaternion.Inverse(_parent.rotation) * value);
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        /// <summary>World scale, approximated as the product of the scales up the chain (as Unity's is).</summary>
        public Vector3 lossyScale
        {
            get => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);
        }

        /// <summary>Setting it keeps the world position, rotation and scale (SetParent(value, true)).</summary>
        public Transform parent
        {
            get => _parent;
            set => SetParent(value, true);
        }

        public Transform root
        {
            get => _parent == null ? this : _parent.root;
        }

        public int childCount
        {
            get => _children.Count;
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= _children.Count)
            {
                throw new UnityException("Transform child out of bounds");
            }
            return _children[index];
        }

        public IEnumerator GetEnumerator()
        {
            // Enumerates a copy of the child list, so children reparented or destroyed inside a
            // foreach are still all visited, unlike Unity, whose enumerator walks the live child
            // indexes.
            return _children.ToArray().GetEnumerator();
        }

        /// <summary>Local point to world point.</summary>
        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = _localPosition + _localRotation * Vector3.Scale(_localScale, point);
            return _parent == null ? p : _parent.TransformPoint(p);
        }

        /// <summary>World point to local point.</summary>
        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = _parent == null ? point : _parent.InverseTransformPoint(point);
            p = Quaternion.Inverse(_localRotation) * (p - _localPosition);
            return new Vector3(Divide(p.x, _localScale.x), Divide(p.y, _localScale.y), Divide(p.z, _localScale.z));
        }

        private static float Divide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        /// <summary>With worldPositionStays the world position, rotation and scale are kept, else the local ones.
        /// The object moves to its new root's scene.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent)
            {
                return;
            }
            for (Transform t = p; t != null; t = t._parent)
            {
                if (t == this)
                {
                    Debug.LogError("SetParent: a transform cannot be parented to itself or to one of its children.");
                    return;
                }
            }
            GameObject go = _gameObject;
            bool wasActive = go.activeInHierarchy;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            Detach();
            if (p != null)
            {
                AttachTo(p);
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                _localScale = new Vector3(
                    ps.x == 0f ? _localScale.x : worldScale.x / ps.x,
                    ps.y == 0f ? _localScale.y : worldScale.y / ps.y,
                    ps.z == 0f ? _localScale.z : worldScale.z / ps.z);
            }
            if (p != null && (p._gameObject._scene != go._scene || p._gameObject._isAsset != go._isAsset))
            {
                go.SetSceneRecursive(p._gameObject._scene, p._gameObject._isAsset);
            }
            bool nowActive = go.activeInHierarchy;
            if (!wasActive && nowActive)
            {
                Engine.ActivateTree(go);
            }
            else if (wasActive && !nowActive)
            {
                Engine.DeactivateTree(go);
            }
        }

        internal void AttachTo(Transform p)
        {
            _parent = p;
            p._children.Add(this);
        }

        internal void Detach()
        {
            if (_parent != null)
            {
                Engine.RemoveRef(_parent._children, this);
                _parent = null;
            }
        }

        /// <summary>Moves along the object's own (world) rotation, ignoring scale.</summary>
        public void Translate(float x, float y, float z)
        {
            position = position + rotation * new Vector3(x, y, z);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localRotation = _localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        internal virtual void CopyLocalFrom(Transform source)
        {
            _localPosition = source._localPosition;
            _localRotation = source._localRotation;
            _localScale = source._localScale;
        }

        /// <summary>Puts a Transform of another type (RectTransform) in this one's place, keeping values and links.</summary>
        internal Transform ReplaceWith(Type transformType)
        {
            var t = (Transform)Activator.CreateInstance(transformType, true);
            t._gameObject = _gameObject;
            t.CopyLocalFrom(this);
            t._parent = _parent;
            if (_parent != null)
            {
                _parent._children[Engine.IndexOfRef(_parent._children, this)] = t;
            }
            t._children.AddRange(_children);
            foreach (Transform child in _children)
            {
                child._parent = t;
            }
            _children.Clear();
            _parent = null;
            _gameObject._components[Engine.IndexOfRef(_gameObject._components, this)] = t;
            _gameObject._transform = t;
            _destroyed = true;
            return t;
        }
    }

    /// <summary>A Transform with a size; anchors and pivot are centred, so rect is sizeDelta around the origin.</summary>
    public sealed class RectTransform : Transform
    {
        private Vector2 _sizeDelta = new Vector2(100f, 100f);

        public Vector2 sizeDelta
        {
            get => _sizeDelta;
            set => _sizeDelta = value;
        }

        public Rect rect
        {
            get => new Rect(-_sizeDelta.x / 2f, -_sizeDelta.y / 2f, _sizeDelta.x, _sizeDelta.y);
        }

        internal override void CopyLocalFrom(Transform source)
        {
            base.CopyLocalFrom(source);
            var rt = source as RectTransform;
            if (rt != null)
            {
                _sizeDelta = rt._sizeDelta;
            }
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message)
            : base(message)
        {
        }
    }
}
