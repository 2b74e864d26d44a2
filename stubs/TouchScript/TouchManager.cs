// Stand-in for TouchScript's TouchManager: the input side that the host and the tests drive (taps and one drag at a time).
using TouchScript.Gestures;
using UnityEngine;

namespace TouchScript
{
    /// <summary>
    /// Turns the host's taps and drags into gesture states. While <see cref="Enabled"/> is false,
    /// every call logs "Touch ignored: &lt;object name&gt;" and does nothing.
    /// </summary>
    public static class TouchManager
    {
        private static TransformGesture _drag;

        /// <summary>Whether touches reach the gestures (Game.ActiveTouch sets it).</summary>
        public static bool Enabled { get; set; } = true;

        /// <summary>
        /// Taps the first active and enabled TapGesture on the object: Possible, then Recognized
        /// and Tapped (unless cancelled meanwhile), then Idle without an event. False when there is none.
        /// </summary>
        public static bool Tap(GameObject go)
        {
            if (Ignored(go))
            {
                return false;
            }

            TapGesture tap = FindGesture<TapGesture>(go);
            if (tap == null)
            {
                return false;
            }

            Vector3 position = go.transform.position;
            Camera camera = Camera.main;
            if (camera != null)
            {
                position = camera.WorldToScreenPoint(position);
            }

            tap.ScreenPosition = new Vector2(position.x, position.y);
            tap.SetState(Gesture.GestureState.Possible);
            if (tap.State == Gesture.GestureState.Possible)
            {
                tap.SetState(Gesture.GestureState.Recognized);
                tap.RaiseTapped();
            }

            tap.ResetState();
            return true;
        }

        /// <summary>
        /// Starts dragging the object's first active and enabled TransformGesture at the screen
        /// point: Began. A drag still under way is cancelled first. False when there is none.
        /// </summary>
        public static bool BeginDrag(GameObject go, Vector2 screenPosition)
        {
            if (Ignored(go))
            {
                return false;
            }

            TransformGesture drag = FindGesture<TransformGesture>(go);
            if (drag == null)
            {
                return false;
            }

            StopDrag();
            _drag = drag;
            drag.ScreenPosition = screenPosition;
            drag.SetState(Gesture.GestureState.Began);
            return true;
        }

        /// <summary>Moves the drag to the screen point: Changed (nothing when cancelled or no drag).</summary>
        public static void MoveDrag(Vector2 screenPosition)
        {
            if (Ignored(DraggedObject()) || _drag == null || !_drag.IsActive)
            {
                return;
            }

            _drag.ScreenPosition = screenPosition;
            _drag.SetState(Gesture.GestureState.Changed);
        }

        /// <summary>Ends the drag: Ended (nothing when cancelled), then Idle without an event.</summary>
        public static void EndDrag()
        {
            if (Ignored(DraggedObject()) || ReferenceEquals(_drag, null))
            {
                return;
            }

            TransformGesture drag = _drag;
            _drag = null;
            if (drag != null && drag.IsActive)
            {
                drag.SetState(Gesture.GestureState.Ended);
            }

            if (drag.State == Gesture.GestureState.Ended || drag.State == Gesture.GestureState.Cancelled)
            {
                drag.ResetState();
            }
        }

        private static void StopDrag()
        {
            if (ReferenceEquals(_drag, null))
            {
                return;
            }

            TransformGesture drag = _drag;
            _drag = null;
            if (drag != null)
            {
                drag.Cancel();
            }

            drag.ResetState();
        }

        private static GameObject DraggedObject()
        {
            return _drag != null ? _drag.gameObject : null;
        }

        private static bool Ignored(GameObject go)
        {
            if (Enabled)
            {
                return false;
            }

            Debug.Log("Touch ignored: " + (go != null ? go.name : "nothing"));
            return true;
        }

        private static T FindGesture<T>(GameObject go) where T : Gesture
        {
            if (go == null)
            {
                return null;
            }

            foreach (T gesture in go.GetComponents<T>())
            {
                if (gesture.IsUsable)
                {
                    return gesture;
                }
            }

            return null;
        }
    }
}
