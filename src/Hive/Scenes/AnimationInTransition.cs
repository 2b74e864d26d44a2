/// <summary>
/// Loads a scene and plays a clip on its root's animator.
/// </summary>
public class AnimationInTransition : ClipTransition
{
    public AnimationInTransition()
    {
        _clipName = "AnimationIn";
    }

    public AnimationInTransition(string sceneName, object data = null, string clipName = "AnimationIn", SceneLoadedHandler onCompleted = null)
    {
        Setup(sceneName, default(UnityEngine.SceneManagement.Scene), data, onCompleted, null);
        _clipName = clipName;
    }
}

/// <summary>
/// A transition that plays one clip on the scene's root animator.
/// </summary>
public abstract class ClipTransition : SceneTransition
{
    /// <summary>
    /// The clip to play; null plays none.
    /// </summary>
    protected string _clipName;

    private ClipRun _clip;

    protected ClipTransition()
    {
    }

    protected ClipTransition(UnityEngine.SceneManagement.Scene scene, object data, SceneLoadedHandler onCompleted)
        : base(scene, data, onCompleted)
    {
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
