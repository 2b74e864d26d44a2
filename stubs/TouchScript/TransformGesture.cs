// Stand-in for TouchScript's TransformGesture: a drag driven by TouchManager.BeginDrag, MoveDrag and EndDrag.
using UnityEngine;

namespace TouchScript.Gestures
{
    /// <summary>A drag of the GameObject; <see cref="Gesture.ScreenPosition"/> follows the touch.</summary>
    public class TransformGesture : Gesture
    {
        [System.Flags]
        public enum TransformType
        {
            Translation = 1,
            Rotation = 2,
            Scaling = 4
        }

        [SerializeField] private TransformType _type = TransformType.Translation | TransformType.Rotation | TransformType.Scaling;
        [SerializeField] private float _screenTransformThreshold = 0.1f;

        /// <summary>What the gesture may do (kept; the stand-in only drags).</summary>
        public TransformType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>How far the touch must move before the drag begins (kept; the stand-in begins at once).</summary>
        public float ScreenTransformThreshold
        {
            get { return _screenTransformThreshold; }
            set { _screenTransformThreshold = value; }
        }
    }
}
