using UnityEngine;
using Hive;
using Hive.GameCenter;

/// <summary>
/// Start screen.
/// </summary>
[AddComponentMenu("Cubica/Screens/Start Screen")]
public class StartScreen : SceneScreen
{
    [Header("Buttons")]
    #region Buttons

    /// <summary>
    /// SettingsButton.
    /// </summary>
    public Button SettingsButton;

    /// <summary>
    /// RateButton.
    /// </summary>
    public Button RateButton;

    /// <summary>
    /// LeadersButton.
    /// </summary>
    public Button LeadersButton;

    /// <summary>
    /// MedalsButton.
    /// </summary>
    public Button MedalsButton;

    /// <summary>
    /// PlayButton.
    /// </summary>
    public Button PlayButton;

    /// <summary>
    /// RemoveAdsButton.
    /// </summary>
    public Button RemoveAdsButton;

    /// <summary>
    /// CrossPromo.
    /// </summary>
    public IconClickButton PromoButton;

    /// <summary>
    /// Cross promo link.
    /// </summary>
    private PromoAds.App _crossPromo;

    /// <summary>
    /// Bootup cross promo.
    /// </summary>
    private Coroutine _bootupCrossPromo;

    #endregion

    #region Info

    /// <summary>
    /// VersionText.
    /// </summary>
    [Header("Info")]
    public TextLabel VersionText;

    #endregion

    #region Fun part

    /// <summary>
    /// TopScoreButton.
    /// </summary>
    [Header("Fun part")]
    public ClickButton TopScoreButton;

    /// <summary>
    /// Just buttons from title.
    /// </summary>
    public BrokenButton[] TitleButtons;
    #endregion

    #region Unity

    /// <summary>
    /// Start this instance.
    /// </summary>
    protected override void Start()
    {
        // Base
        base.Start();

        // Init
        this.TopScoreButton.OnPressEffect += this.OnTopScoreStartPress;
        // Handlers are added in Start and never removed; they live as long as this screen's
        // buttons.
        this.PlayButton.OnPressed += this.OnPlayPressed;
        this.MedalsButton.OnPressed += this.OnMedalPressed;
        this.LeadersButton.OnPressed += this.OnLeadersPressed;
        this.RateButton.OnPressed += this.OnRatePressed;
        this.SettingsButton.OnPressed += this.OnSettingsPressed;
        this.RemoveAdsButton.OnPressed += this.OnRemoveAdsPressed;
        this.PromoButton.OnPressed += this.OnPromoPressed;

        // Fill
        this.UpdateTopScore(Player.Instance.Level);
        // Picks the cross-promo target or hides the ad buttons before the first frame.
        this.UpdateAdsState();

        // Subsribe
        Player.Instance.OnLevelChanged += this.OnLevelChanged;

        // Play music
        SoundManager.Instance.PlayMusic(BGM.StartScreen);
        // The SFX also plays when the screen returns from medals, through that transition's audio
        // key.
        SoundManager.Instance.PlaySfx(SFX.StartScreen);

        // Version
        this.VersionText.Text = "v " + AppProfile.Instance.ProductVersion;

        //Bootup cross-promo
        if (_showCrossPromo && !Player.Instance.IsNoAdsPurchased && !Player.Instance.MainTutorial)
            _bootupCrossPromo = StartCoroutine(ShowBootupCrossPromo());
    }

    /// <summary>
    /// Updates <see cref="TopScoreButton"/>.
    /// </summary>
    /// <param name="score">New score.</param>
    private void UpdateTopScore(int score)
    {
        // A non-label content leaves the button unchanged.
        TextLabel txt = this.TopScoreButton.Content as TextLabel;
        if (txt == null)
        {
            return;
        }

        txt.Text = score.ToString();
        txt.Update();

        tk2dSlicedSprite top = this.TopScoreButton.Top as tk2dSlicedSprite;
        tk2dSlicedSprite bottom = this.TopScoreButton.Bottom as tk2dSlicedSprite;
        if (top == null || bottom == null)
        {
            return;
        }

        // Same sizing rule as the round-up splash: width is the text width plus 40, and it never
        // shrinks below the authored width.
        float w = txt.Size.x + 40f;
        top.dimensions = new Vector2(w < top.dimensions.x ? top.dimensions.x : w, top.dimensions.y);
        bottom.dimensions = new Vector2(w < bottom.dimensions.x ? bottom.dimensions.x : w, bottom.dimensions.y);

        BoxCollider2D collider = this.TopScoreButton.Collider as BoxCollider2D;
        if (collider == null)
        {
            return;
        }

        collider.size = top.dimensions;
    }

    /// <summary>
    /// Update buttons.
    /// </summary>
    private void UpdateAdsState()
    {
        // Each call picks the promo target again at random, so it can change after the settings
        // dialog or a purchase attempt.
        if (Player.Instance.IsNoAdsPurchased == false) {

            //Choose new cross-promo link
            _crossPromo = Help.Random.NextDouble() < 0.5 ? PromoAds.App.Hexy : PromoAds.App.Color6;

            //Cross-promo button
            if (_crossPromo == PromoAds.App.Hexy)
                this.PromoButton.Icon.SetSprite("PromoIconHexy");

            else 
                this.PromoButton.Icon.SetSprite("PromoIcon");
        }

        else {
            // Once no-ads is bought, both the purchase button and the promo button stay hidden.
            this.RemoveAdsButton.gameObject.SetActive(false);
            this.PromoButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Raises the level changed event.
    /// </summary>
    /// <param name="level">Level.</param>
    private void OnLevelChanged(int level)
    {
        // Keeps the top score label in step while this screen is alive; the handler is removed in
        // OnDestroy.
        this.UpdateTopScore(level);
    }

    /// <summary>
    /// Reset down state for titled buttons.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">Arguments.</param>
    private void OnTopScoreStartPress(object sender, System.EventArgs e)
    {
        // Pressing the top score button clears the checked state of every title button.
        for (int i = 0; i < this.TitleButtons.Length; i++)
        {
            this.TitleButtons[i].IsChecked = false;
        }
    }

    /// <summary>
    /// Event - <see cref="PlayButton"/> was pressed.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">Arguments.</param>
    private void OnPlayPressed(object sender, System.EventArgs e)
    {
        // Music is stopped before the switch, because the menu theme belongs only to this screen.
        SoundManager.Instance.StopMusic();

        // Sequential transition: this scene animates out before Gameplay loads and animates in.
        SceneManager.Instance.SwitchScene(
            new AnimationOutTransition(
                this.gameObject.scene
                ),
            new AnimationInTransition(
                Scenes.Gameplay
                ),
            SceneManager.TransitionType.Sequently);
    }

    /// <summary>
    /// Event - <see cref="MedalsButton"/> pressed.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">Argument.</param>
    private void OnMedalPressed(object sender, System.EventArgs e)
    {
        // The medals scene loads on top while this screen only hides, which is why MedalsScreen
        // can find it again on return.
        SceneManager.Instance.LoadScene(
            new TemporaryInTransition(Scenes.Medals, this, "HideForMedals", "AnimationIn", audioKey: SFX.MedalsScreen)
            );
    }

    /// <summary>
    /// Event button <see cref="LeadersButton"/> pressed.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">Argument.</param>
    private void OnLeadersPressed(object sender, System.EventArgs e)
    {
        // Null means no completion callback is passed.
        GameCenter.ShowLeaderboards(null);
    }

    /// <summary>
    /// Event button <see cref="RateButton"/> pressed.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">Argument.</param>
    private void OnRatePressed(object sender, System.EventArgs e)
    {
        Application.OpenURL(AppProfile.Instance.GetApplicationReviewPageUrl());
    }

    /// <summary>
    /// Event button <see cref="SettingsButton"/> pressed.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">Argument.</param>
    private void OnSettingsPressed(object sender, System.EventArgs e)
    {
        // The callback runs on any dialog result, so ad state refreshes even after cancel;
        // "CANCELED" is passed as the fourth argument.
        DialogManager.Instance.OpenDialog(new DialogIntention<AnimationInTransition, AnimationOutTransition>
            (
                Dialogs.Options,
                null,
                (Dialog d, string res) =>
                {
                    this.UpdateAdsState();
                },
                "CANCELED"
            ));
    }

    /// <summary>
    /// Event button <see cref="RemoveAdsButton"/> pressed.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">Argument.</param>
    private void OnRemoveAdsPressed(object sender, System.EventArgs e)
    {
        // Refreshes whether the purchase succeeded or not; UpdateAdsState reads the stored
        // purchase flag itself.
        AdHelper.PurchaseNoAds(
            (bool res) =>
            {
                this.UpdateAdsState();
            });
    }

    /// <summary>
    /// Event button <see cref="PromoButton"/> pressed.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">Argument.</param>
    private void OnPromoPressed (object sender, System.EventArgs e)
    {
        // Opens the link for the app chosen in the last UpdateAdsState call.
        Application.OpenURL(PromoAds.GetLink(_crossPromo));
    }

    /// <summary>
    /// Called when system destroy screen..
    /// </summary>
    private void OnDestroy()
    {
        // The Player singleton outlives this screen, so the handler must be removed or it would
        // call into a destroyed object.
        Player.Instance.OnLevelChanged -= this.OnLevelChanged;

        //Stop showing Apportable cross-promo on next start screen
        _showCrossPromo = false;
        //And stop bootup cross-promo
        if (_bootupCrossPromo != null) StopCoroutine(_bootupCrossPromo);
    }

    /// <summary>
    /// On back button pressed.
    /// </summary>
    public override void OnBackButtonPressed()
    {
        // Exit
        Application.Quit();
    }

    /// <summary>
    /// Show Apportable cross-promo a bit later.
    /// </summary>
    /// <returns>The booting cross-promo.</returns>
    private System.Collections.IEnumerator ShowBootupCrossPromo () {
        
        // Loads first so the ad has two seconds to arrive before it is shown.
        AdHelper.LoadCrossPromoInterstitial();
        yield return new UnityEngine.WaitForSeconds(2);

        // Cleared before showing, so the interstitial is attempted at most once per process.
        _showCrossPromo = false;

        AdHelper.ShowCrossPromoInterstitial();
    }

    /// <summary>
    /// Static, so it survives reloading this scene; it is cleared on the first destroy or once the
    /// bootup coroutine runs.
    /// </summary>
    private static bool _showCrossPromo = true;
    #endregion
}
