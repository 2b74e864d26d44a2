using UnityEngine.SceneManagement;

/// <summary>
/// Loads a scene over a holder screen: the holder plays its clip (then IsHided is set) while the
/// new scene plays its own.
/// </summary>
public class TemporaryInTransition : HolderTransition
{
    public TemporaryInTransition(string sceneName, SceneScreen holder, string holderClip, string clip, object data = null, SceneLoadedHandler onCompleted = null, string audioKey = null)
        : base(holder, holderClip, clip, true)
    {
        Setup(sceneName, default(Scene), data, onCompleted, audioKey);
    }
}

/// <summary>
/// A scene's clip played while a holder screen plays its own; the holder is hidden when its clip
/// ends, or shown again when they start.
/// </summary>
public abstract class HolderTransition : SceneTransition
{
    private readonly SceneScreen _holder;

    private readonly string _holderClipName;

    private readonly string _clipName;

    private readonly bool _hide;

    private ClipRun _holderClip;

    private ClipRun _clip;

    protected HolderTransition(SceneScreen holder, string holderClip, string clip, bool hide)
    {
        _holder = holder;
        _holderClipName = holderClip;
        _clipName = clip;
        _hide = hide;
    }

    public override void Update()
    {
        base.Update();

        if (State == TransitionState.Ready)
        {
            if (_holder != null && !_hide)
                _holder.IsHided = false;
            _holderClip = new ClipRun(_holder != null ? _holder.Animator : null, _holderClipName);
            _clip = new ClipRun(_root != null ? _root.Animator : null, _clipName);
            State = TransitionState.Started;
        }

        if (State != TransitionState.Started)
            return;

        // Both are read every frame, so each notices its own end.
        bool holderDone = _holderClip.Done;
        bool done = _clip.Done;
        if (holderDone && _hide && _holder != null)
            _holder.IsHided = true;

        if (holderDone && done)
            State = TransitionState.Completed;
    }
}
