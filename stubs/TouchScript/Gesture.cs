// Stand-in for TouchScript's Gesture: the base of the gestures; holds the state and raises StateChanged on every change.
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
    /// <summary>
    /// Base of the gestures. The stand-in's <see cref="TouchManager"/> drives the state from the
    /// host's taps and drags.
    /// </summary>
    public abstract class Gesture : MonoBehaviour
    {
        public enum GestureState
        {
            Idle,
            Possible,
            Began,
            Changed,
            Ended,
            Cancelled,
            Failed,
            Recognized = Ended
        }

        /// <summary>Raised on every change of <see cref="State"/>.</summary>
        public event EventHandler<GestureStateChangeEventArgs> StateChanged;

        public GestureState State { get; private set; }

        /// <summary>Where the touch is, in screen pixels.</summary>
        public Vector2 ScreenPosition { get; internal set; }

        /// <summary>True while the gesture is under way (Possible, Began or Changed).</summary>
        internal bool IsActive
        {
            get { return State == GestureState.Possible || State == GestureState.Began || State == GestureState.Changed; }
        }

        /// <summary>True when the gesture can take touches (enabled and active in the hierarchy).</summary>
        internal bool IsUsable
        {
            get { return enabled && gameObject.activeInHierarchy; }
        }

        /// <summary>Stops a gesture under way: the state becomes Cancelled. Does nothing otherwise.</summary>
        public void Cancel()
        {
            if (IsActive)
            {
                SetState(GestureState.Cancelled);
            }
        }

        internal void SetState(GestureState state)
        {
            State = state;
            if (StateChanged != null)
            {
                StateChanged(this, new GestureStateChangeEventArgs(state));
            }
        }

        /// <summary>Back to Idle without raising StateChanged.</summary>
        internal void ResetState()
        {
            State = GestureState.Idle;
        }
    }
}
