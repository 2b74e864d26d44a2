using UnityEngine.SceneManagement;

/// <summary>
/// Plays a clip on a scene's root animator, then the scene is unloaded.
/// </summary>
public class AnimationOutTransition : ClipTransition
{
    public AnimationOutTransition()
    {
        _clipName = "AnimationOut";
    }

    public AnimationOutTransition(Scene scene, object data = null, string clipName = "AnimationOut", SceneLoadedHandler onCompleted = null)
        : base(scene, data, onCompleted)
    {
        _clipName = clipName;
    }
}
