// Stand-in for Unity's UnityEngine.Object: identity, the "destroyed equals null" rule, Instantiate (deep copy with reference remapping), Destroy and FindObjectsOfType.
namespace UnityEngine
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Runtime.CompilerServices;

    /// <summary>Base of everything the engine owns; a destroyed Object compares equal to null.</summary>
    public class Object
    {
        private static int _nextInstanceId;

        private int _instanceId = ++_nextInstanceId;
        private string _name = "";
        internal bool _destroyed;

        public string name
        {
            get => GetName();
            set => SetName(value);
        }

        internal virtual string GetName()
        {
            return _name;
        }

        internal virtual void SetName(string value)
        {
            _name = value ?? "";
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return this == (Object)other;
        }

        public override int GetHashCode()
        {
            return _instanceId;
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o._destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x);
            bool yn = IsNull(y);
            if (xn || yn)
            {
                return xn && yn;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        /// <summary>A copy of a plain asset object (not a GameObject or Component).</summary>
        internal virtual Object CloneAsset()
        {
            // The shallow MemberwiseClone shares arrays, lists and other referenced objects with
            // the original, and it also copies private fields that are not serialized. Unity
            // copies an asset through serialization instead, so Unity's copy gets its own arrays
            // and lists and leaves unserialized fields at their defaults.
            var copy = (Object)MemberwiseClone();
            copy._instanceId = ++_nextInstanceId;
            copy._destroyed = false;
            return copy;
        }

        // ---- Instantiate ----

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null);
        }

        /// <summary>The copy's local position, rotation and scale are the original's, under the parent.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Clone(original, parent);
        }

        private static Object Clone(Object original, Transform parent)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            if (source == null && original is Component)
            {
                source = ((Component)original).gameObject;
            }
            if (source == null)
            {
                Object copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            SceneData scene;
            bool asset;
            if (parent != null)
            {
                scene = parent.gameObject._scene;
                asset = parent.gameObject._isAsset;
            }
            else
            {
                Engine.GetTargetScene(out scene, out asset);
            }

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root;
            Engine._suspendActivation++;
            try
            {
                root = CopyTree(source, null, scene, asset, map, pairs);
                root.SetName(source.name + "(Clone)");
                foreach (var pair in pairs)
                {
                    CopyComponent(pair.Key, pair.Value, map);
                }
                if (parent != null)
                {
                    root.transform.SetParent(parent, false);
                }
            }
            finally
            {
                Engine._suspendActivation--;
            }
            Engine.ActivateTree(root);
            return original is GameObject ? root : map[original];
        }

        private static GameObject CopyTree(GameObject src, Transform parent, SceneData scene, bool asset, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var dst = new GameObject(src.name, src.transform.GetType(), scene, asset);
            dst._activeSelf = src._activeSelf;
            dst.layer = src.layer;
            map[src] = dst;
            map[src.transform] = dst.transform;
            pairs.Add(new KeyValuePair<Component, Component>(src.transform, dst.transform));
            if (parent != null)
            {
                dst.transform.AttachTo(parent);
            }
            foreach (Component c in src._components)
            {
                if (c is Transform || c._destroyed)
                {
                    continue;
                }
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy._gameObject = dst;
                dst._components.Add(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in src.transform._children.ToArray())
            {
                if (!child.gameObject._destroyed)
                {
                    CopyTree(child.gameObject, dst.transform, scene, asset, map, pairs);
                }
            }
            return dst;
        }

        private static void CopyComponent(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Transform)
            {
                ((Transform)dst).CopyLocalFrom((Transform)src);
                return;
            }
            for (Type t = src.GetType(); t != null && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour))
                {
                    break;
                }
                bool engineType = t.Namespace == "UnityEngine";
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    if (engineType)
                    {
                        f.SetValue(dst, CopyEngineValue(f.GetValue(src), map));
                        continue;
                    }
                    if (!IsSerialized(f))
                    {
                        continue;
                    }
                    object value;
                    if (TryCopySerialized(f.GetValue(src), f.FieldType, map, 0, out value))
                    {
                        f.SetValue(dst, value);
                    }
                }
            }
        }

        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        private static object Remap(Object o, Dictionary<Object, Object> map)
        {
            Object mapped;
            return !ReferenceEquals(o, null) && map.TryGetValue(o, out mapped) ? mapped : o;
        }

        /// <summary>Engine components copy all their state; collections are copied, Objects remapped.</summary>
        private static object CopyEngineValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object)
            {
                return Remap((Object)value, map);
            }
            if (value is Array && ((Array)value).Rank == 1)
            {
                var a = (Array)((Array)value).Clone();
                for (int i = 0; i < a.Length; i++)
                {
                    a.SetValue(CopyEngineValue(a.GetValue(i), map), i);
                }
                return a;
            }
            if (value != null && value.GetType().IsGenericType)
            {
                Type g = value.GetType().GetGenericTypeDefinition();
                if (g == typeof(List<>) || g == typeof(Dictionary<,>))
                {
                    Type[] args = value.GetType().GetGenericArguments();
                    Type source = g == typeof(List<>)
                        ? typeof(IEnumerable<>).MakeGenericType(args)
                        : typeof(IDictionary<,>).MakeGenericType(args);
                    object copy = value.GetType().GetConstructor(new[] { source }).Invoke(new[] { value });
                    if (g == typeof(List<>))
                    {
                        var list = (IList)copy;
                        for (int i = 0; i < list.Count; i++)
                        {
                            list[i] = CopyEngineValue(list[i], map);
                        }
                    }
                    return copy;
                }
            }
            return value;
        }

        /// <summary>Unity's serialization rules: what a field of this type carries into a copy.</summary>
        private static bool TryCopySerialized(object value, Type type, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = null;
            if (depth > 10)
            {
                return false;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                result = Remap((Object)value, map);
                return true;
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                result = value;
                return true;
            }
            // Any non-nullable struct is copied whole here, private and unserialized fields
            // included, whether or not it carries [Serializable]. Unity serializes only its
            // built-in structs and [Serializable] custom ones, and only their serialized fields,
            // so other struct data stays at its defaults in a Unity copy.
            if (type.IsValueType)
            {
                if (Nullable.GetUnderlyingType(type) != null)
                {
                    return false;
                }
                result = value;
                return true;
            }
            if (type.IsArray)
            {
                if (type.GetArrayRank() != 1)
                {
                    return false;
                }
                Type e = type.GetElementType();
                var src = (Array)value;
                if (src == null)
                {
                    result = Array.CreateInstance(e, 0);
                    return true;
                }
                var dst = Array.CreateInstance(e, src.Length);
                for (int i = 0; i < src.Length; i++)
                {
                    object item;
                    if (!TryCopySerialized(src.GetValue(i), e, map, depth + 1, out item))
                    {
                        return false;
                    }
                    dst.SetValue(item, i);
                }
                result = dst;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type e = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(type);
                if (value != null)
                {
                    foreach (object item in (IList)value)
                    {
                        object copy;
                        if (!TryCopySerialized(item, e, map, depth + 1, out copy))
                        {
                            return false;
                        }
                        list.Add(copy);
                    }
                }
                result = list;
                return true;
            }
            if (type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type))
            {
                // A null field of a [Serializable] class gives false here, so the copy keeps
                // whatever its constructor or field initializer set, possibly null. Unity keeps no
                // null in such a field and gives the copy a new instance with default values.
                if (value == null)
                {
                    return false;
                }
                object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true)
                    : RuntimeHelpers.GetUninitializedObject(type);
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object v;
                        if (IsSerialized(f) && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                            && TryCopySerialized(f.GetValue(value), f.FieldType, map, depth + 1, out v))
                        {
                            f.SetValue(copy, v);
                        }
                    }
                }
                result = copy;
                return true;
            }
            return false;
        }

        // ---- Destroy ----

        /// <summary>Destroys at the end of the current frame (of the next frame when called between frames).</summary>
        public static void Destroy(Object obj)
        {
            Engine.ScheduleDestroy(obj, 0f);
        }

        /// <summary>Destroys after t seconds of game time.</summary>
        public static void Destroy(Object obj, float t)
        {
            Engine.ScheduleDestroy(obj, t);
        }

        /// <summary>Moves a root GameObject (or a component's root GameObject) to the scene that is never unloaded.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component)
            {
                go = ((Component)target).gameObject;
            }
            if (go == null || go._isAsset)
            {
                return;
            }
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.SetSceneRecursive(Engine.DontDestroyScene, false);
        }

        // ---- Find ----

        /// <summary>The first active object of type T in the loaded scenes (and DontDestroyOnLoad); never assets.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>Active objects of type T in the loaded scenes (and DontDestroyOnLoad); never assets.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var result = new List<T>();
            foreach (GameObject go in Engine._objects.ToArray())
            {
                if (go._destroyed || !go._scene.loaded || !go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T)
                {
                    result.Add((T)(Object)go);
                    continue;
                }
                foreach (Component c in go._components)
                {
                    if (c is T && !c._destroyed)
                    {
                        result.Add((T)(Object)c);
                    }
                }
            }
            return result.ToArray();
        }
    }
}
