using Xunit;

public class AdsTests
{
    /// <summary>
    /// Whether music and sound are muted and the wait screen is shown.
    /// </summary>
    private static string Sound()
    {
        return "music " + (SoundManager.Instance.MuteMusic ? "off" : "on") + ", sound " + (SoundManager.Instance.MuteSfx ? "off" : "on")
            + (World.Find<CubesWaitScreen>() != null ? ", waiting" : "");
    }

    [Fact]
    public void AdsMuteTheSoundAndShowTheWaitScreenWhileTheyPlay()
    {
        using (var world = new World())
        {
            world.SaveProfile(3, music: false);
            world.Play();

            // nothing in the game asks for an interstitial, the helper plays one all the same
            AdHelper.ShowInterstitial();
            world.Run("wait 0.5");
            Assert.Equal("music off, sound off, waiting", Sound());
            world.Run("wait 1");
            Assert.Equal("music off, sound on", Sound());

            // losing plays a skippable video
            world.Run("tap PlayButton", "wait 2");
            GameSession.Instance.Turns = 1;
            world.Place(World.Find<Gameplay>().FiguresLine[0], 0, 0);
            world.Run("tap CloseButton", "wait 0.5", "tap ReplayButton");
            Assert.True(world.Logged("Appodeal: ShowAd(SkippableVideo)"));
            Assert.Equal("music off, sound off, waiting", Sound());
            Assert.True(world.Logged("Touch ignored: ReplayButton (an ad covers the screen)"));
            world.Run("wait 1");
            Assert.Equal("music off, sound on", Sound());

            // the rewarded video for five more turns reports that it was watched
            world.Run("tap ReplayButton", "wait 2");
            GameSession.Instance.Turns = 1;
            world.Place(World.Find<Gameplay>().FiguresLine[0], 0, 0);
            world.Run("tap VideoAdsButton", "wait 0.5");
            Assert.Equal("music off, sound off, waiting", Sound());
            world.Run("wait 1");
            Assert.Equal("music off, sound on", Sound());
            Assert.Equal(5, GameSession.Instance.Turns);
        }
    }
}
