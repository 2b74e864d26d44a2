/*
 * Runs the start screen and its dialogs through World taps and log checks. Starting loads the
 * saved profile, applies its sound settings and starts each outside service. The screen's buttons
 * open the leaderboards, the review and promo links, the store and the options dialog. Medals, the
 * message dialog queue and a paid ad removal each have their own test. Outside services are seen
 * only through lines in world.Log, so each check is a Logged call on an expected text. The
 * purchase answer is paid only inside try/finally.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StartScreenTests
{
    [Fact]
    public void StartLoadsTheProfileAndShowsTheStartScreen()
    {
        using (var world = new World())
        {
            world.SaveProfile(7, music: false);
            world.Play();

            Assert.True(SoundManager.Instance.MuteMusic);
            Assert.False(SoundManager.Instance.MuteSfx);
            // With music off, no music is started, while the menu sound effect still plays.
            Assert.False(world.Logged("Audio: play"));
            Assert.True(world.Logged("Audio: sfx main_menu_appears"));
            foreach (string service in new[] { "GameCenter: Start", "InAppPurchases: Start", "Tapdaq: Start", "Appodeal: Start", "AppsFlyer: Start", "GameAnalytics: Start" })
                Assert.True(world.Logged(service), service);

            var start = World.Find<StartScreen>();
            Assert.Equal("7", ((TextLabel)start.TopScoreButton.Content).Text);
            Assert.Equal("v 1.2", start.VersionText.Text);
        }
    }

    [Fact]
    public void ButtonsOfTheStartScreen()
    {
        using (var world = new World())
        {
            world.Play("tap LeadersButton", "tap RateButton", "tap PromoButton", "tap RemoveAdsButton", "wait 2");

            Assert.True(world.Logged("GameCenter: ShowLeaderboards"));
            Assert.True(world.Logged("Application.OpenURL: " + AppProfile.Instance.GetApplicationReviewPageUrl()));
            var start = World.Find<StartScreen>();
            // The shown promo is read from the icon sprite, and the expected link follows from
            // that.
            bool hexy = start.PromoButton.Icon.CurrentSprite.name == "PromoIconHexy";
            Assert.True(world.Logged("Application.OpenURL: " + PromoAds.GetLink(hexy ? PromoAds.App.Hexy : PromoAds.App.Color6)));
            Assert.True(world.Logged("PurchaseProduct(com.example.puzzle.iap.noads) -> unpaid"));
            Assert.False(Player.Instance.IsNoAdsPurchased);
            Assert.True(start.RemoveAdsButton.gameObject.activeSelf);
            // The unpaid purchase leaves the remove-ads button shown and no wait screen open.
            Assert.Null(World.Find<CubesWaitScreen>());

            // a title letter stays pressed until the top score is pressed
            world.Run("tap TitleButton2", "tap TitleButton2");
            Assert.True(start.TitleButtons[1].IsChecked);
            world.Run("tap TopScoreButton");
            Assert.False(start.TitleButtons[1].IsChecked);

            world.Run("tap SettingsButton", "wait 1", "tap PlayButton", "wait 1");
            Assert.Equal("Options", World.Find<OptionsDialog>().Title.Text);
            // While Options is open, a tap on PlayButton beneath it is stopped and logged, so no
            // round starts.
            Assert.True(world.Logged("Touch on PlayButton is stopped by Options"));
            Assert.Null(World.Find<Gameplay>());
            world.Run("tap CloseButton", "wait 1");
            Assert.Null(World.Find<OptionsDialog>());

            // Back on the start screen with nothing open asks the application to quit.
            world.Run("back");
            Assert.True(Application.QuitRequested);
        }
    }

    [Fact]
    public void PlayOpensTheGameplay()
    {
        using (var world = new World())
        {
            world.SaveProfile(2);
            world.Play("tap PlayButton", "wait 2");

            Assert.NotNull(World.Find<Gameplay>());
            Assert.Null(World.Find<StartScreen>());
            Assert.Equal(Level.Instance.GetTurnsForLevel(2), GameSession.Instance.Turns);
        }
    }

    [Fact]
    public void MedalsShowWhatWasEarned()
    {
        using (var world = new World())
        {
            world.SaveProfile(10);
            world.Play("tap MedalsButton", "wait 1");

            var medals = World.Find<MedalsScreen>();
            Assert.True(World.Find<StartScreen>().IsHided);
            Assert.Equal(12, medals.Medals.Count);
            // At round 10 the third medal shows as earned and the fourth as inactive. Tapping an
            // earned medal opens nothing, while an inactive one opens a message naming the round
            // that unlocks it.
            Assert.Equal("Medal3", medals.Medals[2].Medal.CurrentSprite.name);
            Assert.Equal("Medal4Inactive", medals.Medals[3].Medal.CurrentSprite.name);

            world.Run("tap Medal3", "wait 1");
            Assert.Null(World.Find<MessageDialog>());
            world.Run("tap Medal4", "wait 1");
            Assert.Equal("Unlock level 15 to get this medal!", World.Find<MessageDialog>().Text.Text);
            world.Run("tap Tap", "wait 1", "tap BackButton", "wait 1");

            Assert.Null(World.Find<MedalsScreen>());
            Assert.False(World.Find<StartScreen>().IsHided);

            world.Run("tap MedalsButton", "wait 1", "back", "wait 1");
            Assert.Null(World.Find<MedalsScreen>());
        }
    }

    [Fact]
    public void MessageDialogShowsItsTextAndClosesOnTap()
    {
        using (var world = new World())
        {
            world.Play();
            string result = null;
            DialogManager.Instance.OpenDialog(new DialogIntention<MessageInTransition, MessageOutTransition>("Message", "One\nTwo lines", (d, res) => result = res, "CANCELED"));
            world.Run("wait 1");

            var message = World.Find<MessageDialog>();
            Assert.Equal("One\nTwo lines", message.Text.Text);
            // The back panel is sized as the text height plus 160, and the text must have some
            // height.
            Assert.Equal(message.Text.Size.y + 160, message.Back.sizeDelta.y);
            Assert.True(message.Text.Size.y > 0);

            world.Run("tap Tap", "wait 1");
            // The tap passes the cancel value given to the intention to the callback.
            Assert.Equal("CANCELED", result);
            Assert.Null(World.Find<MessageDialog>());

            // a queued message waits for the open one; CloseAll closes without a result
            var results = new List<string>();
            // This intention has no text and no cancel value. It shows the "Tap to continue"
            // default, and its result adds nothing after "first ".
            DialogManager.Instance.OpenDialog(new DialogIntention<MessageInTransition, MessageOutTransition>("Message", null, (d, res) => results.Add("first " + res)));
            DialogManager.Instance.QueueDialog(new DialogIntention<MessageInTransition, MessageOutTransition>("Message", "Second", (d, res) => results.Add("second " + res), "CANCELED"));
            world.Run("wait 1");
            // The queued dialog waits, so only one MessageDialog exists until the first one
            // closes.
            Assert.Single(Object.FindObjectsOfType<MessageDialog>());
            Assert.Equal("Tap to continue", World.Find<MessageDialog>().Text.Text);

            world.Run("back", "wait 1");
            Assert.Equal("Second", World.Find<MessageDialog>().Text.Text);
            DialogManager.Instance.CloseAll("Message", false);
            // One frame lets the close take effect before the lookup, and the second callback
            // still receives its cancel value.
            Engine.Frame();
            Assert.Null(World.Find<MessageDialog>());
            Assert.Equal(new List<string> { "first ", "second CANCELED" }, results);
        }
    }

    [Fact]
    public void PaidRemoveAdsTurnsTheAdsOff()
    {
        using (var world = new World())
        {
            world.SaveProfile(3);
            Hive.InAppPurchases.InAppPurchases.SetTestAnswer(true);
            try
            {
                world.Play("tap RemoveAdsButton", "wait 1");
            }
            finally
            {
                Hive.InAppPurchases.InAppPurchases.SetTestAnswer(false);
            }

            var start = World.Find<StartScreen>();
            Assert.True(Player.Instance.IsNoAdsPurchased);
            Assert.False(start.RemoveAdsButton.gameObject.activeSelf);
            Assert.False(start.PromoButton.gameObject.activeSelf);
            Assert.True(world.Logged("Appodeal: HideBanner"));

            // the next start leaves the ads off; the rewarded video stays
            world.Run("pause");
            // After pausing, the engine and profile are reset and the log cleared. The next start
            // then reads the saved purchase, and only its own log lines are checked.
            Engine.Reset();
            Player.Instance = null;
            world.Log.Clear();
            world.Play("tap PlayButton", "wait 2");
            // The ad service starts with only rewarded video on and shows no banner.
            Assert.True(world.Logged("Appodeal: Start(banner off, interstitial off, skippable video off, rewarded video on)"));
            Assert.False(world.Logged("Appodeal: ShowBanner"));

            // no video on losing, no interstitial, no cross-promo
            GameSession.Instance.Turns = 1;
            // With one turn left, this placement uses the last one, and the close tap then leads
            // to the lost-round splash.
            world.Place(World.Find<Gameplay>().FiguresLine[0], 0, 0);
            world.Run("tap CloseButton", "wait 2");
            Assert.NotNull(World.Find<RoundLostSplash>());
            AdHelper.ShowInterstitial();
            AdHelper.ShowCrossPromoInterstitial();
            bool? watched = null;
            AdHelper.ShowSkippableVideo(res => watched = res);
            // The ad calls do nothing: the skippable video callback gets false at once, no wait
            // screen opens and no ad line is logged.
            Assert.False(watched);
            Assert.Null(World.Find<CubesWaitScreen>());
            Assert.False(world.Logged("Tapdaq:"));
            Assert.False(world.Logged("Appodeal: ShowAd"));
        }
    }
}
