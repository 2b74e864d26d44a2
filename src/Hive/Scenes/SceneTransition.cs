using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// State of a scene transition.
/// </summary>
public enum TransitionState
{
    Ready,
    Started,
    Completed
}

/// <summary>
/// One scene coming in or going out, run by <see cref="SceneManager"/>: the manager loads the scene
/// of an in-transition (then <see cref="SceneScreen.OnLoaded"/> gets the data), calls
/// <see cref="Update"/> every frame until <see cref="State"/> is Completed, unloads the scene of an
/// out-transition and calls the completion handler with the scene.
/// </summary>
public class SceneTransition
{
    /// <summary>
    /// The scene's root screen; set once the scene is loaded.
    /// </summary>
    protected SceneScreen _root;

    private string _sceneName;

    private Scene _scene;

    private object _data;

    private SceneLoadedHandler _onCompleted;

    private string _sfx;

    /// <summary>
    /// Called with the new root right after the scene is built, before OnLoaded.
    /// </summary>
    internal Action<SceneScreen> RootFound;

    /// <summary>
    /// Called with the scene after OnLoaded, before the first Update.
    /// </summary>
    internal SceneLoadedHandler AfterLoad;

    public SceneTransition()
    {
    }

    public SceneTransition(Scene scene, object data = null, SceneLoadedHandler onCompleted = null, string sfx = null)
    {
        Setup(null, scene, data, onCompleted, sfx);
    }

    public TransitionState State { get; protected set; }

    /// <summary>
    /// True once the transition has left Ready.
    /// </summary>
    public bool Started
    {
        get { return State != TransitionState.Ready; }
    }

    public Scene Scene
    {
        get { return _scene; }
    }

    public string SceneName
    {
        get { return _sceneName ?? (_scene.IsValid() ? _scene.name : null); }
    }

    public object Data
    {
        get { return _data; }
    }

    /// <summary>
    /// Advances the transition; the base only finds the scene's root.
    /// </summary>
    public virtual void Update()
    {
        if (_root == null)
            _root = FindRoot(_scene);
    }

    /// <summary>
    /// Fills a transition made with new() (a scene name for an in-transition, a scene for an out one).
    /// </summary>
    internal void Setup(string sceneName, Scene scene, object data, SceneLoadedHandler onCompleted, string sfx)
    {
        _sceneName = sceneName;
        _scene = scene;
        _data = data;
        _onCompleted = onCompleted;
        _sfx = sfx;
    }

    internal void SetScene(Scene scene)
    {
        _scene = scene;
    }

    /// <summary>
    /// The manager has loaded the scene: root, OnLoaded(data), sound.
    /// </summary>
    internal void Loaded(Scene scene)
    {
        _scene = scene;
        _root = FindRoot(scene);
        if (RootFound != null)
            RootFound(_root);
        if (_root != null)
            _root.OnLoaded(_data);
        if (AfterLoad != null)
            AfterLoad(scene);
        PlaySfx();
    }

    /// <summary>
    /// The manager starts taking the scene out.
    /// </summary>
    internal void Leaving()
    {
        if (_root == null)
            _root = FindRoot(_scene);
        PlaySfx();
    }

    internal void Finished()
    {
        if (_onCompleted != null)
            _onCompleted(_scene);
    }

    private void PlaySfx()
    {
        if (!string.IsNullOrEmpty(_sfx))
            SoundManager.Instance.PlaySfx(_sfx);
    }

    /// <summary>
    /// The first SceneScreen on the scene's root objects (its Animator and Canvas filled in when unset).
    /// </summary>
    internal static SceneScreen FindRoot(Scene scene)
    {
        if (!scene.IsValid() || !scene.isLoaded)
            return null;

        foreach (GameObject go in scene.GetRootGameObjects())
        {
            SceneScreen screen = go.GetComponent<SceneScreen>();
            if (screen == null)
                continue;

            if (screen.Animator == null)
                screen.Animator = screen.GetComponent<Animator>();
            if (screen.Canvas == null)
                screen.Canvas = screen.GetComponentInChildren<Canvas>();
            return screen;
        }

        return null;
    }
}

/// <summary>
/// One clip played on an animator until its end: IsName(clip) and normalizedTime >= 1. No animator
/// or no clip ends at once; so does a clip replaced by another state, or an inactive animator.
/// </summary>
internal sealed class ClipRun
{
    private readonly Animator _animator;

    private readonly string _clip;

    private bool _seen;

    private bool _done;

    public ClipRun(Animator animator, string clip)
    {
        _animator = animator;
        _clip = clip;
        if (animator == null || string.IsNullOrEmpty(clip))
            _done = true;
        else
            animator.Play(clip);
    }

    /// <summary>
    /// True once the clip has ended.
    /// </summary>
    public bool Done
    {
        get
        {
            if (_done)
                return true;

            if (_animator == null || !_animator.enabled || !_animator.gameObject.activeInHierarchy)
                return _done = true;

            AnimatorStateInfo info = _animator.GetCurrentAnimatorStateInfo(0);
            if (info.IsName(_clip))
            {
                _seen = true;
                _done = info.normalizedTime >= 1f;
            }
            else if (_seen)
            {
                _done = true;
            }

            return _done;
        }
    }
}
