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

    #endregion

    #region SceneTransition

    public override void Update()
    {
        // The gameplay out animation is started before the base transition marks itself started.
        if (!Started)
            _gameplay.AnimateOut();

        base.Update();
    }

    #endregion

    #region Fields

    private Gameplay _gameplay = null;

    #endregion
}
