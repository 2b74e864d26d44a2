/*
 * Shows, after a lost round, the first medal whose score the player's level has not yet passed, or
 * hides the medal once every score is reached; the back button acts as a press of the replay
 * button.
 */
using UnityEngine;
using Hive;

/// <summary>
/// Round lost splash.
/// </summary>
[AddComponentMenu("Cubica/Dialogs/RoundLost Splash")]
public class RoundLostSplash : SceneScreen
{
    public MedalView Medal;
    public TextLabel NextMedalLabel;
    public Button ExitButton;
    public Button ReplayButton;

    /// <summary>
    /// Start.
    /// </summary>
    protected override void Start()
    {
        // Base
        base.Start();

        // Fill
        for (int i = 0; i < Const.MEDALS_SCORES.Length; i++)
        {
            // The first index wins: with scores 5, 10 and 20 and level 10, index 2 is shown,
            // because 10 is not greater than 10.
            if (Const.MEDALS_SCORES[i] > Player.Instance.Level)
            {
                this.Medal.UpdateView(i);

                if (Player.Instance.NightMode)
                {
                    this.NextMedalLabel.Color = Color.white;
                }

                return;
            }
        }

        // All got
        this.Medal.gameObject.SetActive(false);
    }

    /// <summary>
    /// <see cref="SceneScreen.OnBackButtonPressed"/>.
    /// </summary>
    public override void OnBackButtonPressed()
    {
        this.ReplayButton.Press(true);
    }
}
