/*
 * One dialog serves as both the options menu and the pause menu, chosen by a bool passed on load.
 * In pause mode it shows the title Pause and the exit and resume block, and it moves the back 30
 * units along y; exit and resume close with NEGATIVE and POSITIVE. The toggles write straight into
 * the Player settings. The ad section hides the remove-ads and promo buttons once no-ads is bought
 * and picks one of three back heights. After each purchase or restore attempt it runs that layout
 * again.
 */
using UnityEngine;

[AddComponentMenu( "Cubica/Dialogs/Options" )]
public class OptionsDialog : Dialog
{
  /// <summary>
  /// Back heights: pause with ads uses BIG, pause without ads or options with ads uses STD, and
  /// options without ads uses SMALL.
  /// </summary>
  private const float BIG_HEIGHT = 720.0f;
  private const float STD_HEIGHT = 580.0f;
  private const float SMALL_HEIGHT = 440.0f;

  [Header( "UI" )]
  public RectTransform Back;

  public TextLabel Title;

  public ToogleButton MusicButton;

  public ToogleButton SfxButton;

  public ClickButton NightModeButton;

  public Button RemoveAdsButton;

  public Button CloseButton;

  [Header( "Options" )]
  public GameObject OptionsBlock;

  public Button RestorePurchasesButton;

  public ToogleButton ColorBlindButton;

  [Header( "Pause" )]
  public GameObject PauseBlock;

  public Button ExitButton;

  public Button ResumeButton;

  [Header("Cross promo buttons")]
  public Button PromoButton;

  public Button PromoButtonHexy;

	private bool _pause;

  private PromoAds.App _crossPromo;

  protected override void Start()
  {
    base.Start();

    MusicButton.OnStateChanged += OnMusicButtonStateChanged;
    SfxButton.OnStateChanged += OnSfxButtonStateChanged;
    NightModeButton.OnPressed += OnNightModeButtonPressed;

    RemoveAdsButton.OnPressed += OnRemoveAdsButtonPressed;
    RestorePurchasesButton.OnPressed += OnRestorePurchaseButtonPressed;
    CloseButton.OnPressed += OnCloseButtonPressed;
    ExitButton.OnPressed += OnExitButtonPressed;
    ResumeButton.OnPressed += OnResumeButtonPressed;

    ColorBlindButton.OnStateChanged += OnColorBlindButtonStateChanged;
    
    PromoButton.OnPressed += OnPromoButtonPressed;
    PromoButtonHexy.OnPressed += OnPromoButtonPressed;

    // The states are set after the handlers are attached, so setting IsChecked fires those
    // handlers, which write the same values back to Player.
    UpdateOptionsStates();
    UpdateNightModeState();
  }

  public override void OnLoaded(object data)
  {
		base.OnLoaded( data );

		// Only a boxed bool is read; null or any other type means options mode.
		_pause = data == null || data.GetType() != typeof( bool ) ? false : (bool)data;

    if (_pause)
    {
      Title.Text = "Pause";
      PauseBlock.gameObject.SetActive( true );
      // UpdateAdsStateAndSize runs right after and decides which promo button is actually shown,
      // so this activation does not last.
      PromoButton.gameObject.SetActive( true );
      // Pause mode moves the back 30 units along y from wherever it currently is.
      Back.transform.Translate( 0.0f, 30.0f, 0.0f );
    }
    else
    {
      Title.Text = "Options";
      PauseBlock.gameObject.SetActive( false );
      PromoButton.gameObject.SetActive( false );
    }

    UpdateAdsStateAndSize();
  }

  private void UpdateNightModeState()
  {
    ( NightModeButton.Content as tk2dSprite ).SetSprite( Player.Instance.NightMode ? "NightMode" : "DayMode" );
  }

	private void UpdateOptionsStates()
	{
		SfxButton.IsChecked = Player.Instance.SfxEnabled;
		MusicButton.IsChecked = Player.Instance.MusicEnabled;
    ColorBlindButton.IsChecked = Player.Instance.BlindMode;
	}

	/// <summary>
	/// Runs on load and after each purchase or restore attempt, whatever the result.
	/// </summary>
	private void UpdateAdsStateAndSize()
	{
		if (Player.Instance.IsNoAdsPurchased)
		{
			RemoveAdsButton.gameObject.SetActive( false );
			PromoButton.gameObject.SetActive( false );
      PromoButtonHexy.gameObject.SetActive( false );
			Back.sizeDelta = new Vector2( Back.rect.width, _pause ? STD_HEIGHT : SMALL_HEIGHT );
		}
		else
		{
			RemoveAdsButton.gameObject.SetActive( true );

      // Each call picks one of two promoted apps with even odds and shows only that app's button;
      // the choice also decides the link OnPromoButtonPressed opens.
      _crossPromo = ( Help.Random.NextDouble() < 0.5 ) ? PromoAds.App.Color6 : PromoAds.App.Hexy;

      if (_crossPromo == PromoAds.App.Hexy)
      {
        PromoButton.gameObject.SetActive(false);
        PromoButtonHexy.gameObject.SetActive(true);
      }
      else
      {
        PromoButton.gameObject.SetActive( true );
        PromoButtonHexy.gameObject.SetActive( false );
      }

			Back.sizeDelta = new Vector2( Back.rect.width, _pause ? BIG_HEIGHT : STD_HEIGHT );
		}
	}

  private void OnMusicButtonStateChanged(ToogleButton sender, bool isChecked)
  {
    Player.Instance.MusicEnabled = isChecked;
  }

  private void OnSfxButtonStateChanged(ToogleButton sender, bool isChecked)
  {
    Player.Instance.SfxEnabled = isChecked;
  }

  private void OnNightModeButtonPressed(object sender, System.EventArgs e)
  {
    // Only the button sprite is refreshed here; the flag itself is stored on Player.
    Player.Instance.NightMode = !Player.Instance.NightMode;

    UpdateNightModeState();
  }

  private void OnRemoveAdsButtonPressed(object sender, System.EventArgs e)
  {
    // The result is ignored; the layout is rebuilt from Player.Instance.IsNoAdsPurchased, which
    // DisableAds sets on success.
    AdHelper.PurchaseNoAds(res => UpdateAdsStateAndSize());
  }

  private void OnRestorePurchaseButtonPressed(object sender, System.EventArgs e)
  {
    AdHelper.RestorePurchase(res => UpdateAdsStateAndSize());
  }

  private void OnCloseButtonPressed( object sender, System.EventArgs e )
	{
    Close();
	}

  private void OnExitButtonPressed(object sender, System.EventArgs e)
  {
    // Exit and resume report the choice through the close result string; the plain close button
    // passes none.
    Close( "NEGATIVE" );
  }

  private void OnResumeButtonPressed(object sender, System.EventArgs e)
  {
    Close( "POSITIVE" );
  }

  private void OnPromoButtonPressed(object sender, System.EventArgs e)
  {
    // Both promo buttons share this handler; _crossPromo, set in UpdateAdsStateAndSize, picks the
    // link.
    Application.OpenURL( PromoAds.GetLink(_crossPromo) );
  }

  private void OnColorBlindButtonStateChanged(ToogleButton sender, bool isChecked)
  {
    Player.Instance.BlindMode = isChecked;
  }
}
