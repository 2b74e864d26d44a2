/*
 * Runs startup when the app launches: it loads the saved player, applies its sound settings,
 * registers the leaderboard and the remove-ads product, starts the store, ad, attribution and
 * analytics services, sets default UI sounds, and then loads the start screen. The player is
 * loaded first because the later steps read its settings. When a cloud leaderboard score beats the
 * local level, the level is raised to it. If gameplay is open, the player sees a message first,
 * and the game is rebuilt at the new round after that message closes. Pausing the app saves the
 * player.
 */
using System.Collections.Generic;
using UnityEngine;

using Hive.Ads;
using Hive.InAppPurchases;
using Hive.GameCenter;
using Hive.AppsFlyer;

public class AppDelegate : AppDelegateBase
{
  protected override void OnLaunch()
  {
    // The frame rate target and single-touch input apply to the whole app.
    Application.targetFrameRate = 60;
    Input.multiTouchEnabled = false;

    // init player
    Player player = Player.Instance;
    player.Load();

    // init sound manager
    SoundManager.Instance.MuteMusic = !player.MusicEnabled;
    SoundManager.Instance.MuteSfx = !player.SfxEnabled;

    // init game center
    GameCenter.Leaderboards.Add(new GcLeaderboard(Leaderboards.Best, player.Level));
    // Only cloud data counts, and only when it is higher, so local progress is not lowered: a
    // local level of 12 with a cloud score of 20 moves the player to 20, while a cloud score of 8
    // is ignored.
    GameCenter.LeaderboardChanged += (leaderboard, source) =>
    {
      if (source == DataSource.Cloud && leaderboard.Identifier == Leaderboards.Best && leaderboard.Score > player.Level)
        OnLeaderboardUpdated((int)leaderboard.Score);
    };
    // The handler is attached before Start and Synchronize, so changes raised by them reach it.
    GameCenter.Start();
    GameCenter.Synchronize();

    // init in-app purchases
    InAppPurchases.Products.Add(InAppProducts.RemoveAds);
    InAppPurchases.Start();

    // init ads
    if (player.IsNoAdsPurchased)
    {
      // These flags are set before Appodeal.Start, so a buyer's session starts with banner,
      // interstitial and skippable video off; rewarded video is left enabled.
      AppProfile.Instance.Appodeal.EnableBanner = false;
      AppProfile.Instance.Appodeal.EnableInterstitial = false;
      AppProfile.Instance.Appodeal.EnableSkippableVideo = false;
    }
    else
    {
      // The cross-promo service is started only for players who have not bought no-ads.
      Tapdaq.Start();
    }

    Appodeal.Start();

    AppsFlyer.Start();

    // init game analytics
    GameAnalyticsSDK.GameAnalytics.Start();

    // init game
    Game.Instance.WorldCamera.backgroundColor = (Player.Instance.NightMode ? Palette.Night : Color.white);

    Game.DefaultButtonSfxs = new List<AudioClip>()
    {
      SoundManager.Instance.GetClip( "Audio/SFX/click_0" ),
      SoundManager.Instance.GetClip( "Audio/SFX/click_1" ),
      SoundManager.Instance.GetClip( "Audio/SFX/click_2" )
    };

    Game.DefaultDialogOpenSfxs = new List<AudioClip>()
    {
      SoundManager.Instance.GetClip( "Audio/SFX/window_appear" )
    };

    Game.DefaultDialogCloseSfxs = new List<AudioClip>()
    {
      SoundManager.Instance.GetClip( "Audio/SFX/window_disappear" )
    };

    // load startup scene
    SceneManager.Instance.LoadScene( new AnimationInTransition( Scenes.StartScreen ) );
  }

  private void OnLeaderboardUpdated(int score)
  {
    // Whether a Gameplay object exists decides the path: with one, the player is warned and
    // gameplay is rebuilt; without one, the level is changed silently.
    Gameplay gameplay = FindObjectOfType<Gameplay>();

    if (gameplay != null)
    {
      // we are at gameplay scene
      DialogManager.Instance.CloseAll( Dialogs.Message, false );

      // Open message dialogs were closed just above. The callback of this message applies the new
      // round, drops any round-up splash, and then rebuilds gameplay in a way that depends on
      // whether a lost-round splash is showing.
      DialogManager.Instance.QueueDialog(
        new DialogIntention<MessageInTransition, MessageOutTransition>( Dialogs.Message, "Hooray!\nWe have found your old save!" + "\n\nYou will be moved to round " + score, ( d, res ) =>
        {
          // update round for gameplay
          UpdateRoundFromLb(score);

          // find round up splash
          RoundUpSplash roundUpSplash = FindObjectOfType<RoundUpSplash>();

          // round up splash found
          if (roundUpSplash != null)
          {
            // unload round up splash scene
            SceneManager.Instance.UnloadScene( new ImmediateSceneTransition( roundUpSplash.gameObject.scene ) );
          }

          // find round lost splash
          RoundLostSplash roundLostSplash = FindObjectOfType<RoundLostSplash>();

          // round lost splash found
          if (roundLostSplash != null)
          {
            // unload gameplay
            SceneManager.Instance.UnloadScene( new ImmediateSceneTransition( gameplay.gameObject.scene ) );

            // reload gameplay
            SceneManager.Instance.SwitchScene( new AnimationOutTransition( roundLostSplash.gameObject.scene ),
                                               new AnimationInTransition( Scenes.Gameplay ),
                                               SceneManager.TransitionType.Queued );
            // With a lost-round splash, gameplay is replaced by animating that splash out; the
            // return keeps the default reload below from also running.
            return;
          }

          // reload gameplay
          SceneManager.Instance.SwitchScene( new GameplayOutTransition( gameplay, null, null, null ),
                                             new AnimationInTransition( Scenes.Gameplay ),
                                             SceneManager.TransitionType.Queued );
          return;
        }, "CANCELED" ) );
    }
    else
    {
      // update round for gameplay
      UpdateRoundFromLb(score);
    }
  }

  /// <summary>
  /// Sets the level, clears both tutorial flags past round 1, and deletes the saved session file
  /// and instance so no session from the old round remains.
  /// </summary>
  private void UpdateRoundFromLb(int round)
  {
    // update scene parameters
    Player.Instance.Level = round;

    // A round of 1 leaves the tutorial flags as they are; any higher round turns both off.
    if (Player.Instance.Level > 1)
    {
      Player.Instance.MainTutorial = false;
      Player.Instance.CleanerTutorial = false;
    }

    // delete generated session
    Storage.Delete( GameSession.FILE_NAME );
    // Both the stored file and the in-memory instance are cleared, so neither copy of the old
    // session is left.
    GameSession.Instance = null;
  }

  protected override void OnResume()
  {
  }

  /// <summary>
  /// Saving on pause keeps progress if the app is closed while in the background.
  /// </summary>
  protected override void OnPause()
  {
    // save player
    Player.Instance.Save(true);
  }
}
