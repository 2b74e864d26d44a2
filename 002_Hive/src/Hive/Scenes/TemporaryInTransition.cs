/// <summary>
/// Loads a scene over a holder screen: the holder plays its clip (then IsHided is set) while the
/// new scene plays its own.
/// </summary>
public class TemporaryInTransition : SceneTransition
{
    private readonly SceneScreen _holder;

    private readonly string _holderClipName;

    private readonly string _clipName;

    private ClipRun _holderClip;

    private ClipRun _clip;

    private bool _hidden;

    public TemporaryInTransition(string sceneName, SceneScreen holder, string holderClip, string clip, object data = null, SceneLoadedHandler onCompleted = null, string audioKey = null)
    {
        Setup(sceneName, default(UnityEngine.SceneManagement.Scene), data, onCompleted, audioKey);
        _holder = holder;
        _holderClipName = holderClip;
        _clipName = clip;
    }

    public override void Update()
    {
        base.Update();

        if (State == TransitionState.Ready)
        {
            _holderClip = new ClipRun(_holder != null ? _holder.Animator : null, _holderClipName);
            _clip = new ClipRun(_root != null ? _root.Animator : null, _clipName);
            State = TransitionState.Started;
        }

        if (State != TransitionState.Started)
            return;

        // Both are read every frame, so each notices its own end.
        bool holderDone = _holderClip.Done;
        bool done = _clip.Done;
        if (holderDone && !_hidden)
        {
            _hidden = true;
            if (_holder != null)
                _holder.IsHided = true;
        }

        if (holderDone && done)
            State = TransitionState.Completed;
    }
}
