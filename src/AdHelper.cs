/*
 * Wraps ad display and the remove-ads purchase for the rest of the game. Each ad show saves the
 * music and sound mute flags, mutes both, shows a wait screen, and in the ad's completion callback
 * restores the saved flags and hides the wait screen, so the sound state comes back as it was. The
 * interstitial and cross-promo calls do nothing once Player.Instance.IsNoAdsPurchased is set.
 * DisableAds is where this class sets that flag, reached from a successful purchase or from a
 * restore that contains the remove-ads product.
 */
using UnityEngine;

using Hive.InAppPurchases;
using Hive.Ads;

public static class AdHelper
{
  public static void ShowInterstitial(float delay = 0.0f)
  {
    if (Player.Instance.IsNoAdsPurchased)
      return;

    // The current flags are saved before muting, so the callback restores a setting the player had
    // already muted instead of turning it back on.
    bool bgmMuted = SoundManager.Instance.MuteMusic;
    bool sfxMuted = SoundManager.Instance.MuteSfx;

    if (!bgmMuted)
      SoundManager.Instance.MuteMusic = true;

    if (!sfxMuted)
      SoundManager.Instance.MuteSfx = true;

    CubesWaitScreen.Show();

    // The lambda runs when the ad finishes; until then the wait screen stays up and audio stays
    // muted.
    Appodeal.ShowAd(AppodealAdType.Interstitial, (sender, res) =>
    {
      SoundManager.Instance.MuteMusic = bgmMuted;
      SoundManager.Instance.MuteSfx = sfxMuted;

      CubesWaitScreen.Hide();
    });
  }

  public static bool HasInterstitial
  {
    get { return Appodeal.IsLoaded(AppodealAdType.Interstitial); }
  }

  public static bool HasRewardedVideo
  {
    get { return Appodeal.IsLoaded(AppodealAdType.RewardedVideo); }
  }

  public static bool HasSkippableVideo
  {
    get { return Appodeal.IsLoaded(AppodealAdType.SkippableVideo); }
  }

  public static void LoadCrossPromoInterstitial()
  {
    if (!Player.Instance.IsNoAdsPurchased)
      Tapdaq.LoadInterstitial();
  }

  public static void ShowCrossPromoInterstitial()
  {
    if (!Player.Instance.IsNoAdsPurchased)
      Tapdaq.ShowInterstitial();
  }

  public static void ShowRewardedVideo(System.Action<bool> callback)
  {
    // With no loaded video the callback still gets false right away, so callers hear back either
    // way; nothing is muted and no wait screen is shown.
    if (!HasRewardedVideo)
    {
      if (callback != null)
        callback(false);

      return;
    }

    bool bgmMuted = SoundManager.Instance.MuteMusic;
    bool sfxMuted = SoundManager.Instance.MuteSfx;

    if (!bgmMuted)
      SoundManager.Instance.MuteMusic = true;

    if (!sfxMuted)
      SoundManager.Instance.MuteSfx = true;

    CubesWaitScreen.Show();

		Appodeal.ShowAd(AppodealAdType.RewardedVideo, (sender, res) =>
		{
			SoundManager.Instance.MuteMusic = bgmMuted;
			SoundManager.Instance.MuteSfx = sfxMuted;

      CubesWaitScreen.Hide();

      // The caller receives res.Watched, not just the fact that the ad closed.
      if (callback != null)
        callback(res.Watched);
		});
  }

  public static void ShowSkippableVideo(System.Action<bool> callback = null)
  {
    // The callback is optional here, and a missing video reports false exactly as in
    // ShowRewardedVideo.
    if (!HasSkippableVideo)
    {
      if (callback != null)
        callback(false);

      return;
    }

    bool bgmMuted = SoundManager.Instance.MuteMusic;
    bool sfxMuted = SoundManager.Instance.MuteSfx;

    if (!bgmMuted)
      SoundManager.Instance.MuteMusic = true;

    if (!sfxMuted)
      SoundManager.Instance.MuteSfx = true;

    CubesWaitScreen.Show();

    Appodeal.ShowAd(AppodealAdType.SkippableVideo, (sender, res) =>
    {
      SoundManager.Instance.MuteMusic = bgmMuted;
      SoundManager.Instance.MuteSfx = sfxMuted;

      CubesWaitScreen.Hide();

      if (callback != null)
        callback(res.Watched);
    });
  }

  public static void DisableAds()
  {
    Appodeal.HideBanner();
    // After this, ShowInterstitial and both cross-promo calls return at once.
    Player.Instance.IsNoAdsPurchased = true;
  }

  public static void PurchaseNoAds(BoolHandler callback = null)
  {
    CubesWaitScreen.Show();

    // The wait screen covers the screen until the store answers; the callback gets args.Succeeded
    // whether or not ads were disabled.
    InAppPurchases.PurchaseProduct(InAppProducts.RemoveAds, (sender, args) =>
    {
      if (args.Succeeded)
        DisableAds();

      CubesWaitScreen.Hide();

      if (callback != null)
        callback(args.Succeeded);
    });
  }

  public static void RestorePurchase(BoolHandler callback = null)
  {
    CubesWaitScreen.Show();

    InAppPurchases.RestorePurchases((sender, args) =>
    {
      // A restore can succeed without the remove-ads product, so ads are disabled only when that
      // product is found; the callback still reports only args.Succeeded.
      if (args.Succeeded && args.FindProduct(InAppProducts.RemoveAds.Identifier) != null)
        DisableAds();

      CubesWaitScreen.Hide();

      if (callback != null)
        callback(args.Succeeded);
    });
  }
}
