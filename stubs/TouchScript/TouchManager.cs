// Stand-in for TouchScript's TouchManager: the input side that the host and the tests drive (taps and one drag at a time).
using System.Collections.Generic;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TouchScript
{
    /// <summary>
    /// Turns the host's taps and drags into gesture states. While <see cref="Enabled"/> is false
    /// or an ad plays over the app, every call logs "Touch ignored: &lt;object name&gt;" and does nothing.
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

            TapGesture tap = Reach<TapGesture>(go);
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

            TransformGesture drag = Reach<TransformGesture>(go);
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
            if (Enabled && !Hive.Ads.Appodeal.Playing)
            {
                return false;
            }

            Debug.Log("Touch ignored: " + (go != null ? go.name : "nothing") + (Enabled ? " (an ad covers the screen)" : ""));
            return true;
        }

        /// <summary>
        /// The gesture a finger on the object reaches. A scene shown over the object's scene (a
        /// dialog, a splash) covers it with a full-screen collider and takes the touch: the
        /// gesture on that collider's object, or none.
        /// </summary>
        private static T Reach<T>(GameObject go) where T : Gesture
        {
            List<BoxCollider2D> covers = null;
            bool above = false;
            foreach (Scene scene in Engine.LoadedScenes)
            {
                if (above)
                {
                    List<BoxCollider2D> found = FullScreen(scene);
                    if (found.Count > 0)
                    {
                        covers = found;
                    }
                }

                above |= scene == go.scene;
            }

            if (covers == null)
            {
                return FindGesture<T>(go);
            }

            foreach (BoxCollider2D cover in covers)
            {
                T gesture = FindGesture<T>(cover.gameObject);
                if (gesture != null)
                {
                    Debug.Log("Touch on " + go.name + " reaches " + cover.name);
                    return gesture;
                }
            }

            Debug.Log("Touch on " + go.name + " is stopped by " + covers[0].gameObject.scene.name);
            return null;
        }

        /// <summary>The scene's active box colliders that cover the whole screen.</summary>
        private static List<BoxCollider2D> FullScreen(Scene scene)
        {
            var found = new List<BoxCollider2D>();
            Camera camera = Camera.main;
            foreach (GameObject root in scene.GetRootGameObjects())
            {
                foreach (BoxCollider2D box in root.GetComponentsInChildren<BoxCollider2D>())
                {
                    Vector3 centre = box.transform.position;
                    Vector3 scale = box.transform.lossyScale;
                    float halfWidth = box.size.x * scale.x / 2f + 0.5f;
                    float halfHeight = box.size.y * scale.y / 2f + 0.5f;
                    if (box.enabled && centre.x - halfWidth <= 0 && centre.x + halfWidth >= camera.pixelWidth
                        && centre.y - halfHeight <= 0 && centre.y + halfHeight >= camera.pixelHeight)
                    {
                        found.Add(box);
                    }
                }
            }

            return found;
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
