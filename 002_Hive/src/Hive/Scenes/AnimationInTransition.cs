/// <summary>
/// Loads a scene and plays a clip on its root's animator.
/// </summary>
public class AnimationInTransition : SceneTransition
{
    /// <summary>
    /// The clip to play; null plays none.
    /// </summary>
    protected string _clipName = "AnimationIn";

    private ClipRun _clip;

    public AnimationInTransition()
    {
    }

    public AnimationInTransition(string sceneName, object data = null, string clipName = "AnimationIn", SceneLoadedHandler onCompleted = null)
    {
        Setup(sceneName, default(UnityEngine.SceneManagement.Scene), data, onCompleted, null);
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
