/*
 * Declares the callback signature for events that carry only the figure that raised them.
 */
using UnityEngine;

public delegate void FigureHandler (Figure sender);
