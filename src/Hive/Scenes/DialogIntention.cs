/// <summary>
/// What to open as a dialog: its scene, the data for OnLoaded, the result handler and the hooks.
/// </summary>
public abstract class DialogIntention
{
    protected DialogIntention(string sceneName, object data, DialogHandler handler, string cancelResult,
        SceneLoadedHandler loadedHandler, SceneLoadedHandler postLoadHandler, string sfx)
    {
        SceneName = sceneName;
        Data = data;
        Handler = handler;
        CancelResult = cancelResult;
        LoadedHandler = loadedHandler;
        PostLoadHandler = postLoadHandler;
        Sfx = sfx;
    }

    public string SceneName { get; private set; }

    public object Data { get; private set; }

    /// <summary>
    /// Called once when the dialog has closed.
    /// </summary>
    public DialogHandler Handler { get; private set; }

    /// <summary>
    /// The result of a dialog closed without one.
    /// </summary>
    public string CancelResult { get; private set; }

    /// <summary>
    /// Called when the dialog scene is loaded, before its in clip.
    /// </summary>
    public SceneLoadedHandler LoadedHandler { get; private set; }

    /// <summary>
    /// Called when the in-transition has completed.
    /// </summary>
    public SceneLoadedHandler PostLoadHandler { get; private set; }

    /// <summary>
    /// Sound played on opening instead of one of Game.DefaultDialogOpenSfxs.
    /// </summary>
    public string Sfx { get; private set; }

    internal abstract SceneTransition CreateIn();

    internal abstract SceneTransition CreateOut();
}

/// <summary>
/// A dialog intention whose scene comes in with a new TIn and goes out with a new TOut.
/// </summary>
public class DialogIntention<TIn, TOut> : DialogIntention
    where TIn : SceneTransition, new()
    where TOut : SceneTransition, new()
{
    public DialogIntention(string sceneName, object data = null, DialogHandler handler = null, string cancelResult = null,
        SceneLoadedHandler loadedHandler = null, SceneLoadedHandler postLoadHandler = null, string sfx = null)
        : base(sceneName, data, handler, cancelResult, loadedHandler, postLoadHandler, sfx)
    {
    }

    internal override SceneTransition CreateIn()
    {
        return new TIn();
    }

    internal override SceneTransition CreateOut()
    {
        return new TOut();
    }
}
