using UnityEngine.SceneManagement;

/// <summary>
/// Takes a scene out while its holder screen comes back: IsHided is cleared and the holder plays its
/// clip while the scene plays its own; then the scene is unloaded.
/// </summary>
public class TemporaryOutTransition : SceneTransition
{
    private readonly SceneScreen _holder;

    private readonly string _holderClipName;

    private readonly string _clipName;

    private ClipRun _holderClip;

    private ClipRun _clip;

    public TemporaryOutTransition(Scene scene, SceneScreen holder, string holderClip, string clip, object data = null, SceneLoadedHandler onCompleted = null, string audioKey = null)
        : base(scene, data, onCompleted, audioKey)
    {
        _holder = holder;
        _holderClipName = holderClip;
        _clipName = clip;
    }

    public override void Update()
    {
        base.Update();

        if (State == TransitionState.Ready)
        {
            if (_holder != null)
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
        if (holderDone && done)
            State = TransitionState.Completed;
    }
}
