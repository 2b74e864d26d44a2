/*
 * Hides the gameplay scene with an animation clip, by default "AnimationOut", and asks the
 * Gameplay to run its own out animation.
 */
using UnityEngine;

/// <summary>
/// Class describing scene transition animations by an animator controller
/// </summary>
public class GameplayOutTransition : AnimationOutTransition
{
    #region Constructor

    public GameplayOutTransition()
    {

    }

    public GameplayOutTransition(Gameplay gameplay, object data = null, string clipName = "AnimationOut", SceneLoadedHandler onCompleted = null)
        : base(gameplay.gameObject.scene, data, clipName, onCompleted)
    {
        _gameplay = gameplay;
    }

    #endregion

    #region SceneTransition

    public override void Update()
    {
        // AnimateOut is called on each Update until the base transition reports Started.
        if (!Started)
            _gameplay.AnimateOut();

        base.Update();
    }

    #endregion

    #region Fields

    private Gameplay _gameplay = null;

    #endregion
}
