using UnityEngine.SceneManagement;

/// <summary>
/// Plays a clip on a scene's root animator, then the scene is unloaded.
/// </summary>
public class AnimationOutTransition : SceneTransition
{
    /// <summary>
    /// The clip to play; null plays none.
    /// </summary>
    protected string _clipName = "AnimationOut";

    private ClipRun _clip;

    public AnimationOutTransition()
    {
    }

    public AnimationOutTransition(Scene scene, object data = null, string clipName = "AnimationOut", SceneLoadedHandler onCompleted = null)
        : base(scene, data, onCompleted)
    {
        _clipName = clipName;
    }

    public override void Update()
    {
        base.Update();

        if (State == TransitionState.Ready)
        {
            _clip = new ClipRun(_root != null ? _root.Animator : null, _clipName);
            State = TransitionState.Started;
        }

        if (State == TransitionState.Started && _clip.Done)
            State = TransitionState.Completed;
    }
}
