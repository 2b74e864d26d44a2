using UnityEngine;

/// <summary>
/// Анимация прятания панельки сообщения
/// </summary>
public class MessageOutTransition : AnimationOutTransition
{
    #region Constructor

    public MessageOutTransition()
    {
        // The clip name must match the animation clip in the panel's animator.
        _clipName = "MessageOut";
    }

    #endregion
}
