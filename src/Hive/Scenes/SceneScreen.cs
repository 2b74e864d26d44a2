using UnityEngine;

/// <summary>
/// The root component of a scene: its canvas, its animator (played by transitions) and its hooks.
/// </summary>
public class SceneScreen : MonoBehaviour
{
    /// <summary>
    /// The scene's canvas; its transform is a RectTransform.
    /// </summary>
    public Canvas Canvas;

    /// <summary>
    /// Plays the transitions' clips.
    /// </summary>
    public Animator Animator;

    /// <summary>
    /// Set when a clip has hidden the screen (a temporary transition's holder, a blend out).
    /// </summary>
    public bool IsHided;

    protected virtual void Start()
    {
    }

    /// <summary>
    /// Called by the in-transition right after the scene is loaded, before Start.
    /// </summary>
    public virtual void OnLoaded(object data)
    {
    }

    /// <summary>
    /// Called for the back key when this is the top screen.
    /// </summary>
    public virtual void OnBackButtonPressed()
    {
    }
}
