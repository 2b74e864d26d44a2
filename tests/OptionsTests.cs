/*
 * Drives the options dialog through taps to check its visual modes and its store and ad controls.
 * The first test recolours a running round and the later medals screen with night and colour-blind
 * modes, and counts overlay sprites through Overlays. The second checks purchase and restore
 * requests and the promo link. It also checks how the height of the dialog's back panel follows
 * the ads state. The in-app purchase answer is switched to paid only inside try/finally, so the
 * tests after it still get the unpaid answer.
 */
using UnityEngine;
using Xunit;

public class OptionsTests
{
    [Fact]
    public void NightAndColourBlindModesRecolourWhatIsShown()
    {
        using (var world = new World())
        {
            Gameplay gameplay = world.StartRound(4);
            // With the counter at 1, one placement is enough for a cleaner block to appear in the
            // third slot of the line.
            GameSession.Instance.CleanerTurnsCounter = 1;
            world.Place(gameplay.FiguresLine[0], 4, 4);
            Block cleaner = gameplay.FiguresLine[2].GetComponentInChildren<Block>();
            Assert.Equal(Block.ColorType.Cleaner, cleaner.Color);

            world.Run("tap MenuButton", "wait 1", "tap NightModeButton", "tap ColorBlindButton");
            OptionsDialog options = World.Find<OptionsDialog>();
            Assert.Equal(720, options.Back.rect.height);
            Assert.Equal("NightMode", ((tk2dSprite)options.NightModeButton.Content).CurrentSprite.name);
            Assert.Equal(Palette.Night, Game.Instance.WorldCamera.backgroundColor);
            Cell cell = gameplay.Board[0, 0];
            // A dark cell expects the LightNight colour and a light cell DarkNight.
            Assert.Equal(cell.IsDark ? Palette.LightNight : Palette.DarkNight, cell.Sprite.color);
            Assert.Equal(Color.white, gameplay.TurnsCounter.Counter.Color);
            Assert.Equal(Palette.CleanerLightGray, cleaner.Main.color);

            // an overlay on each block shown
            Assert.Equal(Object.FindObjectsOfType<Block>().Length, Overlays());
            world.Run("tap ColorBlindButton");
            Assert.Equal(0, Overlays());

            // medals shown later take the night look
            world.Run("tap ResumeButton", "wait 1", "tap MenuButton", "wait 1", "tap ExitButton", "wait 3", "tap MedalsButton", "wait 1");
            MedalView medal = World.Find<MedalsScreen>().Medals[0];
            Assert.Equal("CaseDark", medal.Top.CurrentSprite.name);
            Assert.Equal(Color.white, medal.ScoreLabel.Color);
        }
    }

    private static int Overlays()
    {
        // Counts sprites by the name "Blind" across the whole scene, not just the board.
        return System.Array.FindAll(Object.FindObjectsOfType<tk2dSprite>(), sprite => sprite.name == "Blind").Length;
    }

    [Fact]
    public void OptionsAskTheStoreAndFollowTheAdsState()
    {
        using (var world = new World())
        {
            world.SaveProfile(3);
            world.Play("tap SettingsButton", "wait 1", "tap RemoveAdsButton", "wait 1", "tap RestorePurchasesButton", "wait 1");
            OptionsDialog options = World.Find<OptionsDialog>();
            Assert.True(world.Logged("InAppPurchases: PurchaseProduct(com.example.puzzle.iap.noads) -> unpaid"));
            Assert.True(world.Logged("InAppPurchases: RestorePurchases"));
            Assert.False(Player.Instance.IsNoAdsPurchased);
            Assert.True(options.RemoveAdsButton.gameObject.activeSelf);
            // Panel heights: the pause menu is 720 with ads and 580 without, and the start-screen
            // dialog is 580 with ads and 440 without. Removing the ad rows shrinks each one by
            // 140.
            Assert.Equal(580, options.Back.rect.height);

            // one of the two promo buttons is shown and opens its app's link
            bool hexy = options.PromoButtonHexy.gameObject.activeSelf;
            // Exactly one of the two promo buttons is active, so the two flags must differ.
            Assert.NotEqual(hexy, options.PromoButton.gameObject.activeSelf);
            Program.Tap((hexy ? options.PromoButtonHexy : options.PromoButton).gameObject);
            Assert.True(world.Logged("Application.OpenURL: " + PromoAds.GetLink(hexy ? PromoAds.App.Hexy : PromoAds.App.Color6)));

            // The paid answer holds for this one purchase only. The finally puts back the unpaid
            // answer even if the run throws.
            Hive.InAppPurchases.InAppPurchases.SetTestAnswer(true);
            try
            {
                world.Run("tap RemoveAdsButton", "wait 1");
            }
            finally
            {
                Hive.InAppPurchases.InAppPurchases.SetTestAnswer(false);
            }

            Assert.True(Player.Instance.IsNoAdsPurchased);
            Assert.False(options.RemoveAdsButton.gameObject.activeSelf);
            Assert.False(options.PromoButton.gameObject.activeSelf || options.PromoButtonHexy.gameObject.activeSelf);
            Assert.Equal(440, options.Back.rect.height);
            world.Run("tap CloseButton", "wait 1");
            Assert.Null(World.Find<OptionsDialog>());

            // the pause menu without ads
            world.Run("tap PlayButton", "wait 2", "tap MenuButton", "wait 1");
            Assert.Equal(580, World.Find<OptionsDialog>().Back.rect.height);
        }
    }
}
