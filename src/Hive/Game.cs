using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TouchScript;

/// <summary>
/// The game object of the first scene: camera, touch switch, pause event, default sounds and
/// the back key.
/// </summary>
public class Game : MonoBehaviour
{
    public static Game Instance { get; private set; }

    public static List<AudioClip> DefaultButtonSfxs;

    public static List<AudioClip> DefaultDialogOpenSfxs;

    public static List<AudioClip> DefaultDialogCloseSfxs;

    public Camera WorldCamera;

    /// <summary>
    /// Raised when the application is paused.
    /// </summary>
    public event VoidHandler Pause;

    /// <summary>
    /// While off, every touch is ignored.
    /// </summary>
    public bool ActiveTouch
    {
        get { return TouchManager.Enabled; }
        set { TouchManager.Enabled = value; }
    }

    private void Awake()
    {
        Instance = this;
        ActiveTouch = true;
    }

    private void Update()
    {
        if (!Input.GetKeyDown(KeyCode.Escape))
            return;

        // The back key goes to the top dialog, else to the top screen.
        SceneScreen screen = DialogManager.Instance.TopDialog;
        if (screen == null)
            screen = SceneManager.Instance.Screens.LastOrDefault();

        if (screen != null)
            screen.OnBackButtonPressed();
    }

    private void OnApplicationPause(bool paused)
    {
        if (paused && Pause != null)
            Pause();
    }
}

/// <summary>
/// The application's entry point: OnLaunch once at start, then OnPause and OnResume.
/// </summary>
public abstract class AppDelegateBase : MonoBehaviour
{
    protected abstract void OnLaunch();

    protected abstract void OnPause();

    protected abstract void OnResume();

    private void Start()
    {
        OnLaunch();
    }

    private void OnApplicationPause(bool paused)
    {
        if (paused)
            OnPause();
        else
            OnResume();
    }
}
