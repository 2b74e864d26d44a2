// Stand-in for Unity's engine loop (the native side that has no C# API in Unity): frames, lifecycle calls, coroutines, deferred destruction, scene building and Resources; the host and tests drive it.
namespace UnityEngine
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using UnityEngine.SceneManagement;

    /// <summary>A loaded (or once loaded) scene; Scene structs refer to it by handle.</summary>
    internal sealed class SceneData
    {
        public readonly int handle;
        public readonly string name;
        public bool loaded;
        public bool dontDestroy;

        public SceneData(int handle, string name)
        {
            this.handle = handle;
            this.name = name;
        }

        public GameObject[] Roots()
        {
            return Engine._objects.Where(go => go._scene == this && !go._destroyed && go._transform._parent == null).ToArray();
        }
    }

    /// <summary>The engine side: what the host program and the tests call to run the game.</summary>
    public static class Engine
    {
        /// <summary>
        /// Every frame advances game time by exactly this much, however long it really takes; in
        /// Unity, Time.deltaTime follows the real length of each frame.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        private const double TimeEpsilon = 1e-6;

        internal static readonly List<GameObject> _objects = new List<GameObject>();
        internal static readonly Dictionary<int, SceneData> _scenes = new Dictionary<int, SceneData>();
        internal static readonly List<SceneData> _loaded = new List<SceneData>();
        internal static SceneData _active;
        internal static int _suspendActivation;
        internal static double _time;
        internal static float _deltaTime;
        internal static int _frameCount;
        internal static bool _backDown;

        private static readonly Dictionary<string, Action> _sceneBuilders = new Dictionary<string, Action>();
        private static readonly Dictionary<string, Func<Object>> _resourceBuilders = new Dictionary<string, Func<Object>>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, Object> _resources = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        private static readonly List<SceneData> _builds = new List<SceneData>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, double>> _pendingDestroys = new List<KeyValuePair<Object, double>>();
        private static readonly Dictionary<Type, Messages> _messages = new Dictionary<Type, Messages>();
        private static SceneData _dontDestroy;
        private static int _nextHandle;
        private static int _sceneBuildDepth;
        private static bool _inFrame;
        private static bool _backPending;
        private static string _dataPath;

        /// <summary>Exceptions caught in lifecycle methods, coroutines, builders and animator updates.</summary>
        public static int ExceptionCount { get; private set; }

        /// <summary>Application.persistentDataPath. Default: env HIVE_DATA_PATH, else ./data (full path); created on read.</summary>
        public static string DataPath
        {
            get
            {
                string path = _dataPath;
                if (string.IsNullOrEmpty(path))
                {
                    path = Environment.GetEnvironmentVariable("HIVE_DATA_PATH");
                }
                if (string.IsNullOrEmpty(path))
                {
                    path = "data";
                }
                path = Path.GetFullPath(path);
                Directory.CreateDirectory(path);
                return path;
            }
            set
            {
                _dataPath = value;
            }
        }

        /// <summary>Loaded scenes in load order (not the DontDestroyOnLoad scene).</summary>
        public static IEnumerable<Scene> LoadedScenes
        {
            get => _loaded.Select(s => new Scene(s.handle)).ToArray();
        }

        /// <summary>build() creates the scene's root objects; Awake runs after it returns.</summary>
        public static void RegisterScene(string name, Action build)
        {
            _sceneBuilders[name] = build;
        }

        /// <summary>Built once on the first Resources.Load; objects made while building are assets
        /// (no scene, never awake, never found by FindObjectOfType).</summary>
        public static void RegisterResource(string path, Func<Object> build)
        {
            _resourceBuilders[path] = build;
            _resources.Remove(path);
        }

        /// <summary>Loads the first scene, which becomes the active scene; Awake runs.</summary>
        public static void Start(string firstScene)
        {
            LoadScene(firstScene, LoadSceneMode.Single);
        }

        /// <summary>One frame of FrameTime: Start, Update, coroutines, animators, then due
        /// destructions.</summary>
        public static void Frame()
        {
            if (_inFrame)
            {
                throw new InvalidOperationException("Engine.Frame called from inside a frame.");
            }
            _inFrame = true;
            try
            {
                _deltaTime = FrameTime;
                _time += _deltaTime;
                _frameCount++;
                _backDown = _backPending;
                _backPending = false;

                RunStarts();
                foreach (MonoBehaviour mb in LiveBehaviours())
                {
                    if (mb._started && !mb._destroyed && mb.isActiveAndEnabled && IsLive(mb._gameObject))
                    {
                        Invoke(mb, GetMessages(mb).Update);
                    }
                }
                RunCoroutines();
                foreach (Animator animator in LiveComponents<Animator>())
                {
                    if (!animator._destroyed && animator.isActiveAndEnabled && IsLive(animator._gameObject))
                    {
                        try
                        {
                            animator.Advance(_deltaTime);
                        }
                        catch (Exception e)
                        {
                            ReportException(e);
                        }
                    }
                }
                ProcessDestroys();
            }
            finally
            {
                _backDown = false;
                _inFrame = false;
            }
        }

        /// <summary>Runs frames until that much game time has passed (at least one frame).</summary>
        public static void Advance(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-3));
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        /// <summary>Input.GetKeyDown(KeyCode.Escape) is true during the next frame only.</summary>
        public static void PressBack()
        {
            _backPending = true;
        }

        /// <summary>OnApplicationPause(paused) to every active and enabled MonoBehaviour.</summary>
        public static void SetPaused(bool paused)
        {
            var args = new object[] { paused };
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (!mb._destroyed && mb._awoken && mb.isActiveAndEnabled)
                {
                    Invoke(mb, GetMessages(mb).OnApplicationPause, args);
                }
            }
        }

        /// <summary>For tests: destroys every scene object (OnDestroy runs; assets stay), unloads the scenes and
        /// resets time, input, ExceptionCount and Application.QuitRequested. Registrations stay.</summary>
        public static void Reset()
        {
            if (_inFrame)
            {
                throw new InvalidOperationException("Engine.Reset called from inside a frame.");
            }
            for (int guard = 0; guard < 10 && _objects.Count > 0; guard++)
            {
                foreach (GameObject go in _objects.ToArray())
                {
                    if (go._transform._parent == null)
                    {
                        DestroyNow(go);
                    }
                }
            }
            _objects.Clear();
            _loaded.Clear();
            _scenes.Clear();
            _active = null;
            _dontDestroy = null;
            _builds.Clear();
            _sceneBuildDepth = 0;
            _suspendActivation = 0;
            _coroutines.Clear();
            _pendingDestroys.Clear();
            _time = 0;
            _deltaTime = 0f;
            _frameCount = 0;
            _backPending = false;
            _backDown = false;
            ExceptionCount = 0;
            Application.QuitRequested = false;
        }

        // ---- helpers ----

        internal static void ReportException(Exception e)
        {
            ExceptionCount++;
            Debug.LogException(e);
        }

        internal static void RemoveRef<T>(List<T> list, T item) where T : class
        {
            int i = IndexOfRef(list, item);
            if (i >= 0)
            {
                list.RemoveAt(i);
            }
        }

        internal static int IndexOfRef<T>(List<T> list, T item) where T : class
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (ReferenceEquals(list[i], item))
                {
                    return i;
                }
            }
            return -1;
        }

        private static bool IsLive(GameObject go)
        {
            return go != null && !go._destroyed && !go._isAsset && go._scene != null && go._scene.loaded;
        }

        private static List<MonoBehaviour> LiveBehaviours()
        {
            return LiveComponents<MonoBehaviour>();
        }

        private static List<T> LiveComponents<T>() where T : Component
        {
            var result = new List<T>();
            foreach (GameObject go in _objects)
            {
                if (!IsLive(go))
                {
                    continue;
                }
                foreach (Component c in go._components)
                {
                    if (c is T)
                    {
                        result.Add((T)c);
                    }
                }
            }
            return result;
        }

        // ---- lifecycle messages ----

        private sealed class Messages
        {
            /// <summary>
            /// Only these five messages are looked up and sent. Unity's OnEnable, OnDisable,
            /// LateUpdate, FixedUpdate and physics or input messages are never called here, so an
            /// object that is deactivated or destroyed gets no OnDisable.
            /// </summary>
            public MethodInfo Awake;
            public MethodInfo Start;
            public MethodInfo Update;
            public MethodInfo OnDestroy;
            public MethodInfo OnApplicationPause;
        }

        private static Messages GetMessages(MonoBehaviour mb)
        {
            Type type = mb.GetType();
            Messages m;
            if (!_messages.TryGetValue(type, out m))
            {
                m = new Messages
                {
                    Awake = FindMessage(type, "Awake", Type.EmptyTypes),
                    Start = FindMessage(type, "Start", Type.EmptyTypes),
                    Update = FindMessage(type, "Update", Type.EmptyTypes),
                    OnDestroy = FindMessage(type, "OnDestroy", Type.EmptyTypes),
                    OnApplicationPause = FindMessage(type, "OnApplicationPause", new[] { typeof(bool) }),
                };
                _messages[type] = m;
            }
            return m;
        }

        /// <summary>Most-derived declaration first, any visibility.</summary>
        private static MethodInfo FindMessage(Type type, string name, Type[] parameters)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
                if (m != null && !m.IsAbstract && !m.IsGenericMethodDefinition)
                {
                    return m;
                }
            }
            return null;
        }

        private static object Invoke(MonoBehaviour mb, MethodInfo method, object[] args = null)
        {
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                ReportException(e);
                return null;
            }
        }

        private static bool CanActivate(GameObject go)
        {
            return !go._destroyed && !go._isAsset && _suspendActivation == 0 && _sceneBuildDepth == 0 && go.activeInHierarchy;
        }

        /// <summary>Awake (once) for a component of an active object, unless deferred by a build.</summary>
        internal static void ActivateComponent(Component c)
        {
            if (c._destroyed || !CanActivate(c._gameObject) || c._awoken)
            {
                return;
            }
            c._awoken = true;
            var mb = c as MonoBehaviour;
            if (mb != null)
            {
                Invoke(mb, GetMessages(mb).Awake);
            }
        }

        /// <summary>Brings an object and its active children to the active state: Awake as needed.</summary>
        internal static void ActivateTree(GameObject go)
        {
            if (!CanActivate(go))
            {
                return;
            }
            foreach (Component c in go._components.ToArray())
            {
                ActivateComponent(c);
            }
            foreach (Transform child in go._transform._children.ToArray())
            {
                if (child._gameObject._activeSelf)
                {
                    ActivateTree(child._gameObject);
                }
            }
        }

        /// <summary>The coroutines of an object that stopped being active stop.</summary>
        internal static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go._components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb != null)
                {
                    StopCoroutines(mb);
                }
            }
            foreach (Transform child in go._transform._children.ToArray())
            {
                if (child._gameObject._activeSelf)
                {
                    DeactivateTree(child._gameObject);
                }
            }
        }

        private static void SyncAll()
        {
            foreach (GameObject go in _objects.ToArray())
            {
                if (go._transform._parent == null && IsLive(go))
                {
                    ActivateTree(go);
                }
            }
        }

        private static void RunStarts()
        {
            for (int pass = 0; pass < 16; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in LiveBehaviours())
                {
                    if (mb._started || !mb._awoken || mb._destroyed || !mb.isActiveAndEnabled || !IsLive(mb._gameObject))
                    {
                        continue;
                    }
                    mb._started = true;
                    any = true;
                    var routine = Invoke(mb, GetMessages(mb).Start) as IEnumerator;
                    if (routine != null && !mb._destroyed && mb._gameObject.activeInHierarchy)
                    {
                        StartCoroutine(mb, routine);
                    }
                }
                if (!any)
                {
                    break;
                }
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            _coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in _coroutines)
            {
                if (ReferenceEquals(co._owner, owner))
                {
                    co._done = true;
                }
            }
        }

        private static void Step(Coroutine co)
        {
            while (!co._done)
            {
                IEnumerator top = co._stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    co._done = true;
                    ReportException(e);
                    return;
                }
                if (co._done)
                {
                    return;
                }
                if (!moved)
                {
                    co._stack.Pop();
                    if (co._stack.Count == 0)
                    {
                        co._done = true;
                        ResumeWaiters(co);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator)
                {
                    co._stack.Push((IEnumerator)y);
                    continue;
                }
                // Any other yielded value, such as null or a WaitForEndOfFrame, resumes no sooner
                // than the next frame's coroutine pass. In Unity, WaitForEndOfFrame resumes at the
                // end of the current frame.
                co._wait = y;
                co._resumeFrame = _frameCount + 1;
                co._resumeTime = 0;
                if (y is WaitForSeconds)
                {
                    co._resumeTime = _time + ((WaitForSeconds)y)._seconds;
                }
                return;
            }
        }

        /// <summary>Coroutines that yielded this one go on at once when it ends.</summary>
        private static void ResumeWaiters(Coroutine finished)
        {
            foreach (Coroutine co in _coroutines.ToArray())
            {
                if (!co._done && ReferenceEquals(co._wait, finished) && co._resumeFrame <= _frameCount
                    && !co._owner._destroyed && co._owner._gameObject.activeInHierarchy && IsLive(co._owner._gameObject))
                {
                    Step(co);
                }
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine co in _coroutines.ToArray())
            {
                if (co._done || co._resumeFrame > _frameCount)
                {
                    continue;
                }
                MonoBehaviour owner = co._owner;
                if (owner._destroyed || owner._gameObject == null || owner._gameObject._destroyed || !owner._gameObject.activeInHierarchy)
                {
                    co._done = true;
                    continue;
                }
                if (!IsLive(owner._gameObject))
                {
                    continue;
                }
                var other = co._wait as Coroutine;
                if (other != null ? !other._done : _time + TimeEpsilon < co._resumeTime)
                {
                    continue;
                }
                Step(co);
            }
            _coroutines.RemoveAll(c => c._done);
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null) || obj._destroyed || RefusedAsset(obj))
            {
                return;
            }
            _pendingDestroys.Add(new KeyValuePair<Object, double>(obj, t <= 0f ? double.NegativeInfinity : _time + t));
        }

        private static bool RefusedAsset(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj is Component ? ((Component)obj)._gameObject : null);
            if (go != null && go._isAsset && _builds.Count == 0)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return true;
            }
            return false;
        }

        private static void ProcessDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = _pendingDestroys.Where(p => p.Value <= _time + TimeEpsilon).ToList();
                if (due.Count == 0)
                {
                    break;
                }
                _pendingDestroys.RemoveAll(p => p.Value <= _time + TimeEpsilon);
                foreach (var p in due)
                {
                    DestroyNow(p.Key);
                }
            }
        }

        /// <summary>Destroys at once: OnDestroy (for awoken behaviours), then the object and its children are gone.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj._destroyed || RefusedAsset(obj))
            {
                return;
            }
            var go = obj as GameObject;
            if (go != null)
            {
                if (go.activeInHierarchy)
                {
                    DeactivateTree(go);
                }
                CallOnDestroy(go);
                MarkDestroyed(go);
                go._transform.Detach();
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            var c = obj as Component;
            if (c != null)
            {
                var mb = c as MonoBehaviour;
                if (mb != null)
                {
                    StopCoroutines(mb);
                    if (mb._awoken)
                    {
                        Invoke(mb, GetMessages(mb).OnDestroy);
                    }
                }
                c._destroyed = true;
                if (c._gameObject != null)
                {
                    RemoveRef(c._gameObject._components, c);
                }
                return;
            }
            obj._destroyed = true;
        }

        private static void CallOnDestroy(GameObject go)
        {
            foreach (Component c in go._components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb != null && mb._awoken && !mb._destroyed)
                {
                    StopCoroutines(mb);
                    Invoke(mb, GetMessages(mb).OnDestroy);
                }
            }
            foreach (Transform child in go._transform._children.ToArray())
            {
                CallOnDestroy(child._gameObject);
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            foreach (Component c in go._components)
            {
                var mb = c as MonoBehaviour;
                if (mb != null)
                {
                    StopCoroutines(mb);
                }
                c._destroyed = true;
            }
            go._destroyed = true;
            RemoveRef(_objects, go);
            foreach (Transform child in go._transform._children.ToArray())
            {
                MarkDestroyed(child._gameObject);
            }
        }

        // ---- scenes ----

        internal static SceneData DontDestroyScene
        {
            get
            {
                if (_dontDestroy == null)
                {
                    _dontDestroy = NewScene("DontDestroyOnLoad");
                    _dontDestroy.loaded = true;
                    _dontDestroy.dontDestroy = true;
                }
                return _dontDestroy;
            }
        }

        private static SceneData NewScene(string name)
        {
            var data = new SceneData(++_nextHandle, name);
            _scenes[data.handle] = data;
            return data;
        }

        internal static SceneData GetScene(int handle)
        {
            SceneData data;
            return _scenes.TryGetValue(handle, out data) ? data : null;
        }

        /// <summary>Where new objects go: the scene being built (null + asset while building a resource), else the active scene.</summary>
        internal static void GetTargetScene(out SceneData scene, out bool asset)
        {
            if (_builds.Count > 0)
            {
                scene = _builds[_builds.Count - 1];
                asset = scene == null;
                return;
            }
            if (_active == null)
            {
                _active = NewScene("Untitled");
                _active.loaded = true;
                _loaded.Add(_active);
            }
            scene = _active;
            asset = false;
        }

        internal static Scene LoadScene(string name, LoadSceneMode mode)
        {
            Action build;
            if (name == null || !_sceneBuilders.TryGetValue(name, out build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered (Engine.RegisterScene).");
                return default(Scene);
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData s in _loaded.ToArray())
                {
                    UnloadScene(s);
                }
            }
            SceneData data = NewScene(name);
            data.loaded = true;
            _loaded.Add(data);
            if (mode == LoadSceneMode.Single || _active == null || !_active.loaded)
            {
                _active = data;
            }
            _builds.Add(data);
            _sceneBuildDepth++;
            try
            {
                build();
            }
            catch (Exception e)
            {
                ReportException(e);
            }
            finally
            {
                _builds.RemoveAt(_builds.Count - 1);
                _sceneBuildDepth--;
            }
            // The scene is built and its objects awake before LoadScene returns, whereas Unity's
            // SceneManager.LoadScene finishes the load in the next frame.
            if (_sceneBuildDepth == 0)
            {
                SyncAll();
            }
            return new Scene(data.handle);
        }

        /// <summary>The scene stops being loaded at once; its roots are destroyed at the end of the frame.</summary>
        internal static bool UnloadScene(SceneData s)
        {
            if (s == null || !s.loaded || s.dontDestroy)
            {
                return false;
            }
            s.loaded = false;
            RemoveRef(_loaded, s);
            if (_active == s)
            {
                _active = _loaded.Count > 0 ? _loaded[0] : null;
            }
            foreach (GameObject root in s.Roots())
            {
                ScheduleDestroy(root, 0f);
            }
            return true;
        }

        // ---- resources ----

        internal static Object LoadResource(string path)
        {
            Object asset;
            if (path == null)
            {
                return null;
            }
            if (_resources.TryGetValue(path, out asset))
            {
                return asset;
            }
            Func<Object> build;
            if (!_resourceBuilders.TryGetValue(path, out build))
            {
                return null;
            }
            _builds.Add(null);
            try
            {
                asset = build();
            }
            catch (Exception e)
            {
                ReportException(e);
                asset = null;
            }
            finally
            {
                _builds.RemoveAt(_builds.Count - 1);
            }
            if (asset is Component)
            {
                asset = ((Component)asset)._gameObject;
            }
            if (asset is GameObject && ((GameObject)asset)._transform._parent != null)
            {
                asset = ((GameObject)asset)._transform.root._gameObject;
            }
            if (asset != null)
            {
                _resources[path] = asset;
            }
            return asset;
        }
    }
}
