/*
 * Declares the callback signature for a toggle button change, passing the sender and its new
 * checked state.
 */
using UnityEngine;
using Tween;

public delegate void ToogleButtonHandler (ToogleButton sender, bool isChecked);
