using System;
using UnityEngine;
using TouchScript.Gestures;

/// <summary>
/// A button touched through a tap gesture: a touch shows the press effect, the tap releases
/// it, plays a click and raises OnPressed.
/// </summary>
public class Button : MonoBehaviour
{
    public event EventHandler OnPressed;

    public event EventHandler OnPressEffect;

    public Collider2D Collider
    {
        get { return GetComponent<Collider2D>(); }
    }

    protected virtual void Awake()
    {
        var tap = GetComponent<TapGesture>();
        if (tap == null)
            tap = gameObject.AddComponent<TapGesture>();

        tap.StateChanged += OnTapStateChanged;
    }

    private void OnTapStateChanged(object sender, GestureStateChangeEventArgs e)
    {
        switch (e.State)
        {
            case Gesture.GestureState.Possible:
                PressEffect();
                break;
            case Gesture.GestureState.Recognized:
                ReleaseEffect();
                Pressed();
                break;
            case Gesture.GestureState.Cancelled:
            case Gesture.GestureState.Failed:
                ReleaseEffect();
                break;
        }
    }

    protected virtual void PressEffect()
    {
        if (OnPressEffect != null)
            OnPressEffect(this, EventArgs.Empty);
    }

    protected virtual void ReleaseEffect()
    {
    }

    /// <summary>
    /// Presses the button from code, with its press and release effects when asked.
    /// </summary>
    public void Press(bool effect)
    {
        if (effect)
        {
            PressEffect();
            ReleaseEffect();
        }

        Pressed();
    }

    private void Pressed()
    {
        SoundManager.Instance.PlaySfx(Game.DefaultButtonSfxs);

        if (OnPressed != null)
            OnPressed(this, EventArgs.Empty);
    }
}
