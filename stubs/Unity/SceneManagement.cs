// Stand-in for Unity's UnityEngine.SceneManagement (Scene, SceneManager, LoadSceneMode): scenes built at once by their registered builders, loaded additively and unloaded.
namespace UnityEngine.SceneManagement
{
    using System;
    using System.Collections.Generic;

    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    /// <summary>A handle to a scene; default(Scene) is invalid.</summary>
    public struct Scene : IEquatable<Scene>
    {
        private readonly int _handle;

        internal Scene(int handle)
        {
            _handle = handle;
        }

        private SceneData Data
        {
            get => Engine.GetScene(_handle);
        }

        public int handle
        {
            get => _handle;
        }

        public string name
        {
            get
            {
                SceneData data = Data;
                return data != null ? data.name : null;
            }
        }

        public bool isLoaded
        {
            get
            {
                SceneData data = Data;
                return data != null && data.loaded;
            }
        }

        /// <summary>True while the scene is loaded.</summary>
        public bool IsValid()
        {
            return isLoaded;
        }

        /// <summary>The root objects in creation order; empty when the scene is not loaded.</summary>
        public GameObject[] GetRootGameObjects()
        {
            SceneData data = Data;
            return data != null && data.loaded ? data.Roots() : new GameObject[0];
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a._handle == b._handle;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return a._handle != b._handle;
        }

        public bool Equals(Scene other)
        {
            return _handle == other._handle;
        }

        public override bool Equals(object other)
        {
            return other is Scene && Equals((Scene)other);
        }

        public override int GetHashCode()
        {
            return _handle;
        }

        public override string ToString()
        {
            return name ?? "(invalid scene)";
        }
    }

    /// <summary>Returned by UnloadSceneAsync; the unload has been done by the time the caller sees it.</summary>
    public class AsyncOperation : YieldInstruction
    {
    }

    public static class SceneManager
    {
        public static int sceneCount
        {
            get => Engine._loaded.Count;
        }

        /// <summary>Builds the scene at once with its registered builder. Single unloads the other scenes first.</summary>
        public static Scene LoadScene(string sceneName, LoadSceneMode mode)
        {
            return Engine.LoadScene(sceneName, mode);
        }

        /// <summary>The scene stops being loaded at once; its roots are destroyed at the end of the frame.</summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            return Engine.UnloadScene(Engine.GetScene(scene.handle)) ? new AsyncOperation() : null;
        }

        public static Scene GetSceneAt(int index)
        {
            if (index < 0 || index >= Engine._loaded.Count)
            {
                throw new ArgumentException("Index out of range");
            }
            return new Scene(Engine._loaded[index].handle);
        }
    }
}
