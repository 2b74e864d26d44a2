/*
 * Declares the callback signature for a figure drag, carrying the figure and its TouchScript
 * transform gesture.
 */
using UnityEngine;
using Hive;
using TouchScript.Gestures;

public delegate void DragHandler(Figure sender, TransformGesture gesture);
