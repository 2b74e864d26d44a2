using UnityEngine.SceneManagement;

/// <summary>
/// Loads or unloads a scene with no animation: completes on its first update.
/// </summary>
public class ImmediateSceneTransition : SceneTransition
{
    public ImmediateSceneTransition()
    {
    }

    public ImmediateSceneTransition(Scene scene)
        : base(scene)
    {
    }

    public override void Update()
    {
        base.Update();
        State = TransitionState.Completed;
    }
}
