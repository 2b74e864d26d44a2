using System.Collections.Generic;
using Hive;

/// <summary>
/// Medals screen.
/// </summary>
[UnityEngine.AddComponentMenu("Cubica/Screens/Medals Screen")]
public class MedalsScreen : SceneScreen
{
    [UnityEngine.Header("UI")]
    #region UI

    /// <summary>
    /// List of <see cref="MedalView"/>.
    /// </summary>
    public List<MedalView> Medals;

    /// <summary>
    /// Back button.
    /// </summary>
    public Button BackButton;
    #endregion

    #region Unity


    /// <summary>
    /// Start this instance.
    /// </summary>
    protected override void Start()
    {
        // Base
        base.Start();

        // Fill UI
        this.BackButton.OnPressed += this.OnBackButtonPressed;
        // Each medal view is given its list position as the medal index, so the inspector order of
        // Medals must match the medal order.
        for (int i = 0; i < this.Medals.Count; i++)
        {
            this.Medals[i].UpdateView(i);
        }
    }

    /// <summary>
    /// <see cref="BackButton"/> was pressed.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">Arguments.</param>
    private void OnBackButtonPressed(object sender, System.EventArgs e)
    {
        // Unloads this scene and plays the return animation on the start screen already in the
        // hierarchy; FindObjectOfType returns null if no StartScreen is loaded.
        SceneManager.Instance.UnloadScene(
            new TemporaryOutTransition(
                this.gameObject.scene,
                UnityEngine.Object.FindObjectOfType<StartScreen>(),
                "ReturnFromMedals",
                "AnimationOut",
                audioKey: SFX.StartScreen
                )
            );
    }

    /// <summary>
    /// Raises the back button pressed event.
    /// </summary>
    public override void OnBackButtonPressed()
    {
        // The hardware back key takes the same route as the on-screen back button.
        this.OnBackButtonPressed(this, System.EventArgs.Empty);
    }

    #endregion
}
