// Stand-in for the Unity scene assets: placeholder builders for every scene the code loads.
using System.Collections.Generic;
using UnityEngine;
using TouchScript.Gestures;

namespace Placeholders
{
    public static partial class PlaceholderAssets
    {
        private static void RegisterScenes()
        {
            Engine.RegisterScene("Main", BuildMain);
            Engine.RegisterScene("StartScreen", BuildStartScreen);
            Engine.RegisterScene("Gameplay", BuildGameplay);
            Engine.RegisterScene("Medals", BuildMedals);
            Engine.RegisterScene("RoundUpSplash", BuildRoundUpSplash);
            Engine.RegisterScene("LoseSplash", BuildLoseSplash);
            Engine.RegisterScene("Options", BuildOptions);
            Engine.RegisterScene("MovesOut", () => BuildVideoAds<VideoAdsDialog>("MovesOut", "Out of moves!"));
            Engine.RegisterScene("BonusCleaner", () => BuildVideoAds<BonusCleanerDialog>("BonusCleaner", "Get a cleaner?"));
            Engine.RegisterScene("Message", BuildMessage);
            Engine.RegisterScene("Wait", BuildWait);
        }

        /// <summary>
        /// The root of a scene: a GameObject named after the scene at the world origin with the
        /// screen component and an Animator, and a child "Canvas" (640 x 1136) at the screen centre
        /// for the UI. The
        /// canvas of a scene shown over another (a dialog, a splash) has a full-screen collider:
        /// it covers what is beneath.
        /// </summary>
        private static T SceneRoot<T>(string sceneName, out Transform canvas) where T : SceneScreen
        {
            var root = Child(null, sceneName, 0f, 0f);
            var screen = root.AddComponent<T>();
            screen.Animator = root.AddComponent<Animator>();
            var canvasRect = RectChild(root.transform, "Canvas", ScreenWidth / 2f, ScreenHeight / 2f, ScreenWidth, ScreenHeight);
            screen.Canvas = canvasRect.gameObject.AddComponent<Canvas>();
            if (!(screen is StartScreen || screen is Gameplay))
            {
                canvasRect.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(ScreenWidth, ScreenHeight);
            }
            canvas = canvasRect;
            return screen;
        }

        /// <summary>The first scene: the app delegate with Game, and the camera.</summary>
        private static void BuildMain()
        {
            var cameraObject = Child(null, "Main Camera", ScreenWidth / 2f, ScreenHeight / 2f, -10f);
            var camera = cameraObject.AddComponent<Camera>();
            camera.orthographicSize = ScreenHeight / 2f;

            var app = Child(null, "AppDelegate", 0f, 0f);
            app.AddComponent<Game>().WorldCamera = camera;
            app.AddComponent<AppDelegate>();
        }

        private static void BuildStartScreen()
        {
            Transform canvas;
            var screen = SceneRoot<StartScreen>("StartScreen", out canvas);

            screen.TitleButtons = new BrokenButton[5];
            for (int i = 0; i < screen.TitleButtons.Length; i++)
            {
                screen.TitleButtons[i] = SpriteButton<BrokenButton>(canvas, "TitleButton" + (i + 1), "TitleBlock" + (i + 1), -240f + 120f * i, 330f);
            }
            screen.TopScoreButton = TextButton<ClickButton>(canvas, "TopScoreButton", "1", 0f, 180f, 120f, 80f, true);

            screen.PlayButton = TextButton<ClickButton>(canvas, "PlayButton", "Play", 0f, -20f, 240f, 120f);
            screen.MedalsButton = TextButton<ClickButton>(canvas, "MedalsButton", "Medals", -180f, -200f, 160f, 100f);
            screen.LeadersButton = TextButton<ClickButton>(canvas, "LeadersButton", "Leaders", 0f, -200f, 160f, 100f);
            screen.RateButton = TextButton<ClickButton>(canvas, "RateButton", "Rate", 180f, -200f, 160f, 100f);
            screen.RemoveAdsButton = TextButton<ClickButton>(canvas, "RemoveAdsButton", "No ads", -120f, -360f, 200f, 100f);
            screen.PromoButton = IconButton(canvas, "PromoButton", "PromoIcon", 120f, -360f);
            screen.SettingsButton = SpriteButton<ClickButton>(canvas, "SettingsButton", "Settings", -250f, 490f);
            screen.VersionText = Label(canvas, "VersionText", "v", 0f, -530f, 24);
        }

        private static void BuildGameplay()
        {
            Transform canvas;
            var screen = SceneRoot<Gameplay>("Gameplay", out canvas);

            // Board centre at world (320, 600): the 10 x 10 cells of 58 pixels span x 30..610, y 310..890.
            screen.Board = Child(canvas, "Board", 0f, 32f).AddComponent<Board>();

            // Line at world (616, 130): figures at local x -570/-370/-170 under its 0.8 scale land at x 160/320/480.
            screen.FiguresLine = Child(canvas, "FiguresLine", 296f, -438f).AddComponent<FiguresLine>();
            screen.FiguresLine.SkipButton = SpriteButton<ClickButton>(screen.FiguresLine.transform, "SkipButton", "Skip", -16f, -90f, 70f, 70f);

            // Targets panel at world y 1000, the header row above it.
            screen.Panel = RectChild(canvas, "Panel", 0f, 432f, ScreenWidth, 140f);
            screen.TargetsView = new List<TargetView>();
            screen.MenuButton = SpriteButton<ClickButton>(canvas, "MenuButton", "Menu", -260f, 510f, 80f, 80f);
            screen.LevelLabel = Label(canvas, "LevelLabel", "Round 1", 0f, 510f);
            screen.TurnsCounter = Child(canvas, "TurnsCounter", 250f, 510f).AddComponent<ValueCounter>();
            screen.TurnsCounter.Counter = Label(screen.TurnsCounter.transform, "Counter", "0", 0f, 0f, 48);

            // Debug buttons: destroyed by Gameplay.Start.
            screen.SkipLevelButton = TextButton<ClickButton>(canvas, "SkipLevelButton", "Skip level", -240f, -540f, 140f, 50f);
            screen.ResetProgressButton = TextButton<ClickButton>(canvas, "ResetProgressButton", "Reset", -80f, -540f, 140f, 50f);
            screen.ReloadConfigButton = TextButton<ClickButton>(canvas, "ReloadConfigButton", "Reload", 80f, -540f, 140f, 50f);
            screen.HideDebugButton = TextButton<ClickButton>(canvas, "HideDebugButton", "Hide", 240f, -540f, 140f, 50f);
        }

        /// <summary>
        /// A MedalView whose own GameObject is its ClickButton (Top = the case top, Bottom = the case
        /// back, Content = the medal sprite), so tapping the view's name presses it.
        /// </summary>
        private static MedalView MedalView(Transform parent, string name, float x, float y)
        {
            var button = ButtonObject<ClickButton>(parent, name, x, y, 150f, 170f);
            var view = button.gameObject.AddComponent<MedalView>();
            view.Back = Sprite<tk2dSprite>(button.transform, "Back", "CaseBack", 0f, 0f, 0.1f);
            view.Top = Sprite<tk2dSprite>(button.transform, "Top", "Case", 0f, 8f);
            view.Medal = Sprite<tk2dSprite>(view.Top.transform, "MedalSprite", "Medal1", 0f, 15f, -0.1f);
            view.ScoreLabel = Label(view.Top.transform, "ScoreLabel", "0", 0f, -55f, 30);
            button.Bottom = view.Back;
            button.Top = view.Top;
            button.Content = view.Medal;
            view.Button = button;
            return view;
        }

        private static void BuildMedals()
        {
            Transform canvas;
            var screen = SceneRoot<MedalsScreen>("Medals", out canvas);

            Label(canvas, "Title", "Medals", 0f, 480f, 56);
            screen.BackButton = SpriteButton<ClickButton>(canvas, "BackButton", "Back", -250f, 490f, 80f, 80f);
            screen.Medals = new List<MedalView>();
            for (int i = 0; i < Const.MEDALS_SCORES.Length; i++)
            {
                screen.Medals.Add(MedalView(canvas, "Medal" + (i + 1), -190f + 190f * (i % 3), 300f - 200f * (i / 3)));
            }
        }

        private static void BuildRoundUpSplash()
        {
            Transform canvas;
            var screen = SceneRoot<RoundUpSplash>("RoundUpSplash", out canvas);

            Label(canvas, "Title", "Round", 0f, 260f, 56);
            screen.CurrentLevel = TextButton<ClickButton>(canvas, "CurrentLevel", "1", 0f, 160f, 120f, 80f, true);
            screen.Medal = MedalView(canvas, "Medal", 0f, -80f);
            screen.Medal.gameObject.SetActive(false);
        }

        private static void BuildLoseSplash()
        {
            Transform canvas;
            var screen = SceneRoot<RoundLostSplash>("LoseSplash", out canvas);

            Label(canvas, "Title", "Out of moves", 0f, 360f, 56);
            screen.NextMedalLabel = Label(canvas, "NextMedalLabel", "Next medal", 0f, 200f);
            screen.Medal = MedalView(canvas, "Medal", 0f, 40f);
            screen.ReplayButton = TextButton<ClickButton>(canvas, "ReplayButton", "Replay", 0f, -200f, 240f, 110f);
            screen.ExitButton = TextButton<ClickButton>(canvas, "ExitButton", "Exit", 0f, -350f, 240f, 110f);
        }

        private static void BuildOptions()
        {
            Transform canvas;
            var dialog = SceneRoot<OptionsDialog>("Options", out canvas);

            // Everything sits on the panel, which the pause mode moves up and resizes.
            dialog.Back = RectChild(canvas, "Back", 0f, 0f, 560f, 580f);
            var back = dialog.Back.transform;
            dialog.Title = Label(back, "Title", "Options", 0f, 240f, 56);
            dialog.CloseButton = SpriteButton<ClickButton>(back, "CloseButton", "Close", 230f, 250f, 70f, 70f);

            dialog.MusicButton = SpriteButton<ToogleButton>(back, "MusicButton", "Music", -150f, 120f);
            dialog.SfxButton = SpriteButton<ToogleButton>(back, "SfxButton", "Sfx", 0f, 120f);
            dialog.NightModeButton = SpriteButton<ClickButton>(back, "NightModeButton", "DayMode", 150f, 120f);

            dialog.RemoveAdsButton = TextButton<ClickButton>(back, "RemoveAdsButton", "No ads", -120f, -10f);
            dialog.PromoButton = IconButton(back, "PromoButton", "PromoIcon", 120f, -10f);
            dialog.PromoButtonHexy = IconButton(back, "PromoButtonHexy", "PromoIconHexy", 120f, -10f);

            dialog.OptionsBlock = Child(back, "OptionsBlock", 0f, -140f);
            dialog.RestorePurchasesButton = TextButton<ClickButton>(dialog.OptionsBlock.transform, "RestorePurchasesButton", "Restore", -120f, 0f);
            dialog.ColorBlindButton = TextButton<ToogleButton>(dialog.OptionsBlock.transform, "ColorBlindButton", "Color blind", 120f, 0f);

            dialog.PauseBlock = Child(back, "PauseBlock", 0f, -280f);
            dialog.ExitButton = TextButton<ClickButton>(dialog.PauseBlock.transform, "ExitButton", "Exit", -120f, 0f);
            dialog.ResumeButton = TextButton<ClickButton>(dialog.PauseBlock.transform, "ResumeButton", "Resume", 120f, 0f);
        }

        /// <summary>The rewarded-video offer (MovesOut, and BonusCleaner whose Back the bonus drop is put on).</summary>
        private static void BuildVideoAds<T>(string sceneName, string title) where T : VideoAdsDialog
        {
            Transform canvas;
            var dialog = SceneRoot<T>(sceneName, out canvas);

            var back = Child(canvas, "Back", 0f, 0f).transform;
            var bonus = dialog as BonusCleanerDialog;
            if (bonus != null)
            {
                bonus.Back = back;
            }
            Label(back, "Title", title, 0f, 200f, 48);
            dialog.VideoAdsButton = TextButton<ClickButton>(back, "VideoAdsButton", "Watch video", 0f, -60f, 280f, 120f);
            dialog.CloseButton = SpriteButton<ClickButton>(back, "CloseButton", "Close", 230f, 260f, 70f, 70f);
        }

        private static void BuildMessage()
        {
            Transform canvas;
            var dialog = SceneRoot<MessageDialog>("Message", out canvas);
            dialog.Alpha = 1f;
            // AddClip and AddBoolState exist only on this stub's Animator; Unity's Animator has
            // neither method and takes its states and clips from a controller asset.
            dialog.Animator.AddClip("MessageIn", 0.25f, new KeyValuePair<string, object>("Alpha", 1f));
            dialog.Animator.AddClip("MessageOut", 0.25f, new KeyValuePair<string, object>("Alpha", 0f));

            // A tap anywhere on the screen closes the message.
            var tap = Child(canvas, "Tap", 0f, 0f, 1f);
            tap.AddComponent<BoxCollider2D>().size = new Vector2(ScreenWidth, ScreenHeight);
            dialog.Tap = tap.AddComponent<TapGesture>();

            dialog.Back = RectChild(canvas, "Back", 0f, 0f, 560f, 360f);
            var backSprite = Sprite<tk2dSlicedSprite>(dialog.Back.transform, "BackSprite", "MessageBack", 0f, 0f, 0.1f);
            backSprite.dimensions = new Vector2(560f, 360f);
            dialog.BackSprite = backSprite;
            dialog.Text = Label(dialog.Back.transform, "Text", "Tap to continue", 0f, 0f, 32);
        }

        private static void BuildWait()
        {
            Transform canvas;
            var screen = SceneRoot<CubesWaitScreen>("Wait", out canvas);
            screen.Animator.AddBoolState("AnimateOut", "BlendOut");
            screen.Animator.AddClip("BlendOut", 0.25f, new KeyValuePair<string, object>("IsHided", true));

            var cubes = Child(canvas, "Cubes", 0f, 0f);
            Sprite<tk2dSprite>(cubes.transform, "Cube", "WaitCube", 0f, 0f);
            screen.ColorChanger = cubes.AddComponent<tk2dColorChanger>();
        }
    }
}
