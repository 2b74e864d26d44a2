using UnityEngine.SceneManagement;

/// <summary>
/// Takes a scene out while its holder screen comes back: IsHided is cleared and the holder plays its
/// clip while the scene plays its own; then the scene is unloaded.
/// </summary>
public class TemporaryOutTransition : HolderTransition
{
    public TemporaryOutTransition(Scene scene, SceneScreen holder, string holderClip, string clip, object data = null, SceneLoadedHandler onCompleted = null, string audioKey = null)
        : base(holder, holderClip, clip, false)
    {
        Setup(null, scene, data, onCompleted, audioKey);
    }
}
