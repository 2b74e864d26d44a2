// Stand-in for Unity's UnityEngine.GameObject and UnityEngine.Component: component lists, activation, scene membership and component look-ups.
namespace UnityEngine
{
    using System;
    using System.Collections.Generic;
    using UnityEngine.SceneManagement;

    /// <summary>A named object that holds components; its first component is always its Transform.</summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true;
        internal SceneData _scene;
        internal bool _isAsset;
        private int _layer;

        public GameObject()
            : this("New Game Object")
        {
        }

        public GameObject(string name)
            : this(name, Type.EmptyTypes)
        {
        }

        /// <summary>With typeof(RectTransform) among the components, the RectTransform is the object's transform.</summary>
        public GameObject(string name, params Type[] components)
        {
            SceneData scene;
            bool asset;
            Engine.GetTargetScene(out scene, out asset);
            Type transformType = typeof(Transform);
            foreach (Type t in components)
            {
                if (t != null && typeof(Transform).IsAssignableFrom(t))
                {
                    transformType = t;
                }
            }
            Init(name, transformType, scene, asset);
            foreach (Type t in components)
            {
                if (t != null && !typeof(Transform).IsAssignableFrom(t))
                {
                    AddComponent(t);
                }
            }
        }

        internal GameObject(string name, Type transformType, SceneData scene, bool asset)
        {
            Init(name, transformType, scene, asset);
        }

        private void Init(string name, Type transformType, SceneData scene, bool asset)
        {
            SetName(name);
            _scene = asset ? null : scene;
            _isAsset = asset;
            _transform = (Transform)Activator.CreateInstance(transformType, true);
            _transform._gameObject = this;
            _components.Add(_transform);
            if (!asset)
            {
                Engine._objects.Add(this);
            }
        }

        public Transform transform
        {
            get => _transform;
        }

        public GameObject gameObject
        {
            get => this;
        }

        public int layer
        {
            get => _layer;
            // Any int is stored here, unlike Unity, which accepts only layers 0 to 31 and logs an
            // error for any other value.
            set => _layer = value;
        }

        public bool activeSelf
        {
            get => _activeSelf;
        }

        public bool activeInHierarchy
        {
            get
            {
                return _activeSelf && (_transform._parent == null || _transform._parent._gameObject.activeInHierarchy);
            }
        }

        /// <summary>The scene the object is in; an invalid Scene for assets.</summary>
        public Scene scene
        {
            get => _isAsset || _scene == null ? default(Scene) : new Scene(_scene.handle);
        }

        /// <summary>Activating runs Awake below; deactivating stops coroutines.</summary>
        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            _activeSelf = value;
            bool now = activeInHierarchy;
            if (!was && now)
            {
                Engine.ActivateTree(this);
            }
            else if (was && !now)
            {
                Engine.DeactivateTree(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>Adds a fresh component; Awake runs at once when the object is active.</summary>
        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent: '" + componentType + "' is not a component type that can be added.");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == _transform.GetType())
                {
                    return _transform;
                }
                return _transform.ReplaceWith(componentType);
            }
            var c = (Component)Activator.CreateInstance(componentType, true);
            c._gameObject = this;
            _components.Add(c);
            Engine.ActivateComponent(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in _components)
            {
                if (c is T && !c._destroyed)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var result = new List<T>();
            foreach (Component c in _components)
            {
                if (c is T && !c._destroyed)
                {
                    result.Add((T)(object)c);
                }
            }
            return result.ToArray();
        }

        /// <summary>Depth first, this object included; only active objects unless includeInactive.</summary>
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        /// <summary>Depth first, this object included; only active objects unless includeInactive.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            Collect(this, includeInactive, result);
            return result.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> result)
        {
            if (go._destroyed || (!includeInactive && !go.activeInHierarchy))
            {
                return;
            }
            foreach (Component c in go._components)
            {
                if (c is T && !c._destroyed)
                {
                    result.Add((T)(object)c);
                }
            }
            foreach (Transform child in go._transform._children)
            {
                Collect(child._gameObject, includeInactive, result);
            }
        }

        /// <summary>Moves this object and everything below it to a scene (null with asset = true for assets).</summary>
        internal void SetSceneRecursive(SceneData scene, bool asset)
        {
            if (_isAsset && !asset)
            {
                Engine._objects.Add(this);
            }
            else if (!_isAsset && asset)
            {
                Engine.RemoveRef(Engine._objects, this);
            }
            _isAsset = asset;
            _scene = asset ? null : scene;
            foreach (Transform child in _transform._children)
            {
                child._gameObject.SetSceneRecursive(scene, asset);
            }
        }
    }

    /// <summary>Base of everything attached to a GameObject.</summary>
    public class Component : Object
    {
        internal GameObject _gameObject;
        internal bool _awoken;
        internal bool _started;

        public GameObject gameObject
        {
            get => _gameObject;
        }

        public Transform transform
        {
            get => _gameObject != null ? _gameObject._transform : null;
        }

        internal override string GetName()
        {
            return _gameObject != null ? _gameObject.name : base.GetName();
        }

        internal override void SetName(string value)
        {
            if (_gameObject != null)
            {
                _gameObject.name = value;
            }
            else
            {
                base.SetName(value);
            }
        }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return _gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return _gameObject.GetComponentsInChildren<T>(includeInactive);
        }
    }
}
