/*
 * Drives a hide animation: once the base transition reports Ready and a root exists, it sets the
 * root Animator's "AnimateOut" flag, then completes when the root reports IsHided.
 */
using UnityEngine;

#region Requaires


#endregion

/// <summary>
/// Анимация скрытия панели
/// </summary>
public class BlendOutTransition : SceneTransition
{
    #region Constructor

    public BlendOutTransition(UnityEngine.SceneManagement.Scene scene, object data = null, SceneLoadedHandler onCompleted = null, string sfx = null)
        : base (scene, data, onCompleted, sfx)
    {
    }

    public BlendOutTransition()
    {
    }

    #endregion

    #region SceneTransition

    public override void Update()
    {
        base.Update();

        switch (State)
        {
            case TransitionState.Ready:
                // With no root yet, State stays Ready and the check repeats on the next Update.
                if (_root != null)
                {
                    _root.Animator.SetBool("AnimateOut", true);
                    State = TransitionState.Started;

                    // Cleared after starting so a true value left from an earlier hide cannot
                    // finish the Started step at once.
                    _root.IsHided = false;
                }

                break;
            case TransitionState.Started:

                if (_root.IsHided)
                    State = TransitionState.Completed;

                break;
        }
    }

    #endregion
}
