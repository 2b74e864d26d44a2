// Stand-in for TouchScript's TapGesture: recognized by TouchManager.Tap, then raises Tapped.
using System;

namespace TouchScript.Gestures
{
    /// <summary>A tap on the GameObject.</summary>
    public class TapGesture : Gesture
    {
        /// <summary>Raised after the gesture is recognized.</summary>
        public event EventHandler<EventArgs> Tapped;

        internal void RaiseTapped()
        {
            if (Tapped != null)
            {
                Tapped(this, EventArgs.Empty);
            }
        }
    }
}
