using UnityEngine;

/// <summary>
/// Анимация показа панельки сообщения
/// </summary>
public class MessageInTransition : AnimationInTransition
{
    #region Constructor

    public MessageInTransition()
    {
        // The clip name must match the animation clip in the panel's animator.
        _clipName = "MessageIn";
    }

    #endregion
}
