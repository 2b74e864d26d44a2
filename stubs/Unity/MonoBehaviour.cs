// Stand-in for Unity's UnityEngine.Behaviour and MonoBehaviour: lifecycle methods and coroutines (Coroutine, WaitForSeconds).
namespace UnityEngine
{
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>A component that can be enabled; nothing here disables one.</summary>
    public class Behaviour : Component
    {
        public bool enabled
        {
            get => true;
        }

        public bool isActiveAndEnabled
        {
            get => _gameObject != null && _gameObject.activeInHierarchy;
        }
    }

    /// <summary>Base of scripts: lifecycle methods (Awake, Start, Update, OnDestroy, OnApplicationPause)
    /// are found by name and called by the engine; coroutines run on it.</summary>
    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine at once up to its first yield, then once per frame after Update.
        /// Yields: null (next frame), WaitForSeconds, a Coroutine (until it ends), an IEnumerator (nested).</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: routine is null");
                return null;
            }
            if (_gameObject == null || !_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine._owner == this)
            {
                routine._done = true;
            }
        }
    }

    public class YieldInstruction
    {
    }

    /// <summary>A running coroutine's handle.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour _owner;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal object _wait;
        internal int _resumeFrame;
        internal double _resumeTime;
        internal bool _done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _stack.Push(routine);
        }
    }

    /// <summary>Waits the given seconds of game time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }
}
