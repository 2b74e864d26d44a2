// Stand-in for TouchScript's GestureStateChangeEventArgs: the new state of a gesture.
using System;

namespace TouchScript.Gestures
{
    public class GestureStateChangeEventArgs : EventArgs
    {
        public Gesture.GestureState State { get; private set; }

        public GestureStateChangeEventArgs(Gesture.GestureState state)
        {
            State = state;
        }
    }
}
