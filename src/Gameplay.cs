/*
 * Runs the main puzzle screen. Start wires input, UI counters and session events. Each drag of a
 * figure from the line onto the board then flows through target checks, cleaner countdowns, the
 * turn decrement and EndOfTurn, while assembled targets fly into the panel views and, on a winning
 * move, lead to the round-up splash and LevelUp. Running out of turns goes through CheckGameOver,
 * which either offers a rewarded-video continue or calls Lost. Lost deletes the saved session and
 * shows the lose splash. A scripted tutorial chains its phases through this screen's events, and
 * _lockedFigure limits which figure may be dragged. Several callbacks set GameSession.Instance to
 * null, so later callbacks check it first.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Hive.Ads;
using TouchScript.Gestures;
using Tween;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;
using GameAnalyticsSDK;

[AddComponentMenu("Cubica/Screens/Gameplay")]
public class Gameplay : SceneScreen, IBinarySerializable
{
    public Board                    Board;
    public FiguresLine              FiguresLine;

    [Header("UI")]
    public RectTransform            Panel;
    public Button                   MenuButton;
    public ValueCounter             TurnsCounter;
    public List<TargetView>         TargetsView;
    public TextLabel                LevelLabel;

    [Header("Debug")]
    public ClickButton              SkipLevelButton;
    public ClickButton              ResetProgressButton;
    public ClickButton              ReloadConfigButton;
    public ClickButton              HideDebugButton;

    /// <summary>
    /// When not null, a drag may begin only on this figure; drags of any other figure are cancelled
    /// at Began. The tutorial sets it to a chosen line figure, or to an empty placeholder so that
    /// no line figure matches, and clears it when the tutorial ends.
    /// </summary>
    private Figure                  _lockedFigure;
    /// <summary>
    /// The lose-splash scene, stored by the load callback in Lost and later used by the restart,
    /// exit and medal handlers to unload it.
    /// </summary>
    private Scene                   _roundLostSplash;
    /// <summary>
    /// Pointer sprite for the current tutorial phase; each phase destroys the previous one before
    /// it creates its own.
    /// </summary>
    private tk2dSprite              _hand;

    /// <summary>
    /// Raised after every successful placement; the tutorial listens to it to move from the first
    /// phase to the second.
    /// </summary>
    public event FigureHandler      OnFigureSet;
    /// <summary>
    /// Raised once for each target assembled by a placement, after its fly-in animation has been
    /// queued.
    /// </summary>
    public event FigureHandler      OnTargetAssembled;
    public event VoidHandler        OnFigureSkipped;

    /// <summary>
    /// Sums the remaining Value of every session target; for example, targets at 3 and 5 give 8,
    /// and an empty list gives 0.
    /// </summary>
    public int TotalTargets
    {
        get
        {
            int count = 0;
            for (int i = 0; i < GameSession.Instance.Targets.Count; i++)
            {
                count += GameSession.Instance.Targets[i].Value;
            }

            return count;
        }
    }

    private float TargetsShift
    {
        // Spacing scales with canvas width from 140 units at a width of 640, so a width of 1280
        // gives 280.
        get { return 140 * (Canvas.transform as RectTransform).sizeDelta.x / 640; }
    }

    protected override void Start()
    {
        base.Start();

        Level level = Level.Instance;

        MenuButton.OnPressed += OnMenuButtonPressed;

        FiguresLine.OnFigureDrag = OnFigureDrag;
        FiguresLine.SkipButton.OnPressed += OnFigureSkipButtonPressed;

        // The debug buttons are destroyed on every start, so the debug actions can only be reached
        // through the context-menu entries.
        Destroy(ReloadConfigButton.gameObject);
        Destroy(SkipLevelButton.gameObject);
        Destroy(ResetProgressButton.gameObject);
        Destroy(HideDebugButton.gameObject);

        if (Player.Instance.NightMode)
        {
            TurnsCounter.Counter.Color = Color.white;
        }

        // Board.Init runs before GameSession.Load, which is handed this screen.
        Board.Init();

        // The result is passed negated as clearStart below: if Load returns false,
        // UpdateLevelStuff rebuilds turns, colours, the line and targets; if it returns true, the
        // loaded values are kept and only the target views are rebuilt. The first tutorial phase
        // likewise starts only when Load returns false.
        bool newSession = GameSession.Load(this);

        GameSession.Instance.OnTurnsChanged += OnTurnsChanged;
        Player.Instance.OnLevelChanged      += OnLevelChanged;

        Game.Instance.Pause += OnResignActive;

        // Both handlers are called once here to show the current values, because the events fire
        // only on later changes.
        OnTurnsChanged(GameSession.Instance.Turns);
        OnLevelChanged(Player.Instance.Level);

        UpdateLevelStuff(!newSession, false);
        // Handles a session that already has no turns left.
        CheckGameOver();

        if (Player.Instance.Level > 1)
        {
            Player.Instance.MainTutorial = false;
        }

        if (!newSession && Player.Instance.MainTutorial)
        {
            TutorialFirstPhase();
        }

        if (!Player.Instance.IsNoAdsPurchased)
        {
            Appodeal.ShowBanner(AppodealBannerAnchor.bottom);
        }
    }

    /// <summary>
    /// Makes the button background, top and label fully transparent; Content is expected to be a
    /// TextLabel.
    /// </summary>
    private void HideButton(ClickButton button)
    {
        button.Bottom.color = Palette.WhiteTransparent;
        button.Top.color = Palette.WhiteTransparent;
        (button.Content as TextLabel).Color = Palette.WhiteTransparent;
    }

    private void OnTurnsChanged(int turns)
    {
        TurnsCounter.Value = turns;
    }

    private void OnLevelChanged(int level)
    {
        LevelLabel.Text = "Round " + level;
    }

    private void OnMenuButtonPressed(object sender, System.EventArgs e)
    {
        // Only the "NEGATIVE" action leaves the game. It saves the session through OnResignActive
        // before nulling it, and then switches to the start screen. Every other action just closes
        // the dialog.
        DialogManager.Instance.OpenDialog(new DialogIntention<AnimationInTransition, AnimationOutTransition>(Dialogs.Options, true, (d, a) =>
        {
            switch (a)
            {
                case "NEGATIVE":
                    OnResignActive();
                    GameSession.Instance = null;

                    SceneManager.Instance.SwitchScene(
                        new GameplayOutTransition(this),
                        new AnimationInTransition(Scenes.StartScreen),
                        SceneManager.TransitionType.Popup);
                    break;
                default:
                    break;
            }
        }));
    }

    /// <summary>
    /// Began lifts the figure onto the canvas, Changed makes it follow the touch and highlights
    /// where it would land, Ended tries to place it, and Cancelled or Failed send it back to the
    /// line.
    /// </summary>
    private void OnFigureDrag(Figure figure, TransformGesture drag)
    {
        switch (drag.State)
        {
            case Gesture.GestureState.Began:
                if (_lockedFigure != null && _lockedFigure != figure)
                {
                    drag.Cancel();
                    return;
                }

                figure.StopMoveActions();

                figure.transform.parent = Canvas.transform;
                figure.transform.localScale = Vector3.one;
                // The figure is raised 174 units above the touch point and moved 1 unit toward the
                // camera, so it sits above the finger and in front of the board; Changed applies
                // the same offset.
                figure.transform.Translate(0, 174, -1);
                figure.FixRotation();
                break;
            case Gesture.GestureState.Changed:
                figure.transform.position = Help.Translate(Game.Instance.WorldCamera.ScreenToWorldPoint(drag.ScreenPosition), 0, 174, -1);
                Board.HighlightFigure(figure);
                break;
            case Gesture.GestureState.Ended:
                // On success the figure is destroyed and removed from the line. Assembled targets
                // are then animated, cleaner countdowns advance and a turn is spent.
                if (Board.TryToSetFigure(figure))
                {
                    SoundManager.Instance.PlaySfx(figure.IsCleaner ? SFX.PlaceCleaner : SFX.PlaceFigure);

                    FiguresLine.RemoveFigure(figure);
                    Destroy(figure.gameObject);

                    List<int> targetsIDx;
                    // targetsIDx is filled with one index per returned target, giving its slot in
                    // the session Targets and in TargetsView.
                    var targets = Board.CheckTargets(out targetsIDx);
                    // True when every session target Value is zero after this placement's target
                    // check.
                    var isLevelUp = CheckLevelUp();

                    // isLevelUp is passed so that no bonus drop spawns on a winning move.
                    CalculateCleaners(isLevelUp);

                    if (targets != null)
                    {
                        // On a winning move, touch is disabled and the line is emptied, so nothing
                        // can be played while the round-up animation runs.
                        if (isLevelUp)
                        {
                            Game.Instance.ActiveTouch = false;
                            FiguresLine.Clear(false);
                        }

                        for (int i = 0; i < targets.Count; i++)
                        {
                            // Copies the loop index so that each closure keeps its own value; the
                            // tweens run after the loop has finished.
                            var t = i;
                            targets[t].transform.parent = transform;
                            targets[t].Wave();
                            // Waits 0.7 s, pushes the piece 10 units toward the camera, then
                            // shrinks it to 0.3 while dropping it onto its panel view over 0.7 s.
                            // The height factor is random between 1 and 1.4 and the side is
                            // random. The view then bounces and updates its counter, and the piece
                            // is destroyed.
                            targets[t].RunTween(new Sequence(
                                new Delay(0.7f),
                                new InvokeAction(() => targets[t].transform.Translate(0, 0, -10)),
                                new EaseExponentialIn(
                                    new Union(
                                        new ScaleTo(0.3f, 0.6f, Axes.XY),
                                        new PositionDropTo(
                                            Help.Translate(
                                                TargetsView[targetsIDx[t]].transform.position, 0, 0, -10),
                                            0.7f, 1 + (float)Help.Random.NextDouble() * 0.4f,
                                            Help.Random.NextDouble() <= 0.5)
                                    )),
                                new InvokeAction(() =>
                                {
                                TargetsView[targetsIDx[t]].StopAllTweens();
                                TargetsView[targetsIDx[t]].RunTween(new Sequence(
                                    new ScaleTo(0.8f, 0.1f, Axes.XY),
                                    new InvokeAction(() =>
                                    {
                                        // The player may have left to the menu or lost while the
                                        // tween was running, which sets the session to null.
                                        if(GameSession.Instance == null)
                                        {
                                            return;
                                        }

                                        TargetsView[targetsIDx[t]].Value = GameSession.Instance.Targets[targetsIDx[t]].Value;

                                        // The clear sound plays only when this target has reached
                                        // zero and AllTargets is still above zero.
                                        if (GameSession.Instance.Targets[targetsIDx[t]].Value == 0 && GameSession.Instance.AllTargets > 0)
                                        {
                                            SoundManager.Instance.PlaySfx(SFX.TargetCleared);
                                        }
                                    }),
                                    new EaseElasticOut(new ScaleTo(1f, 0.4f, Axes.XY), TweenConst.PI_DIV_4),
                                    new InvokeAction(() =>
                                    {
                                        // Only the tween of the last target starts the round-up,
                                        // so the splash runs once per winning move.
                                        if (isLevelUp && t == targets.Count - 1)
                                        {
                                            Board.Clear();

                                            // Определяем, получил ли игрок новую медаль

                                            int newMedal = -1;
                                            // Finds the medal index whose score equals the new
                                            // level. The scan stops at the first score above it,
                                            // so it relies on the scores being ascending. For
                                            // example, with scores {5, 10, 20} a level of 10 gives
                                            // 1, while a level of 12 stops at 20 and leaves -1.
                                            for (int j = 0; j < Const.MEDALS_SCORES.Length; j++)
                                            {
                                                if (Const.MEDALS_SCORES[j] > Player.Instance.Level)
                                                    break;

                                                if (Const.MEDALS_SCORES[j] == Player.Instance.Level)
                                                {
                                                    newMedal = j;
                                                    break;
                                                }
                                            }

                                            // A medal switches the splash to its "MedalIn"
                                            // animation. The splash stays for 1 s, or 3 s with a
                                            // medal, then unloads, and the unload callback calls
                                            // LevelUp.
                                            SceneManager.Instance.LoadScene(new AnimationInTransition(Scenes.RoundUpSplash, newMedal, newMedal < 0 ? "AnimationIn" : "MedalIn", (scene) =>
                                            {
                                                // Ждём, пока игрок прочитает сообщение о новой медали

                                                Game.Instance.ActiveTouch = false;
                                                if (newMedal >= 0)
                                                {
                                                    RoundUpSplash splash = Help.GetRootComponent<RoundUpSplash>(scene);
                                                    if (splash != null)
                                                    {
                                                        this.RunTween(new Sequence(
                                                            new Delay(1),
                                                            new InvokeAction(() =>
                                                            {
                                                                // Confetti appears one second in, 140 units above
                                                                // the medal and 5 units toward the camera, parented
                                                                // to this screen.
                                                                ParticleSystem particles = Instantiate(Particles.Confetti, transform);
                                                                particles.transform.position = Help.Translate(splash.Medal.transform.position, 0, 140, -5);
                                                            })));
                                                    }
                                                }

                                                this.RunTween(new Sequence(
                                                    new Delay(newMedal < 0 ? 1 : 3),
                                                    new InvokeAction(() =>
                                                    {
                                                        SceneManager.Instance.UnloadScene(
                                                            new AnimationOutTransition(scene, null, newMedal < 0 ? "AnimationOut" : "MedalOut", s =>
                                                            {
                                                                LevelUp();
                                                            })
                                                            );

                                                    })));
                                            }));

                                            SoundManager.Instance.PlaySfx(SFX.AllTargetsCleared);
                                        }
                                    })
                                    ));

                                Destroy(targets[t].gameObject);
                                })
                            )
                            );

                            if (OnTargetAssembled != null) OnTargetAssembled(targets[i]);
                        }

                        SoundManager.Instance.PlaySfx(SFX.TargetAssembled);
                    }

                    // A turn is also spent on a winning move; LevelUp resets the count later.
                    GameSession.Instance.Turns--;

                    // EndOfTurn is skipped on a winning move because LevelUp rebuilds the line and
                    // targets after the splash.
                    if (!isLevelUp)
                    {
                        EndOfTurn();
                    }

                    if (OnFigureSet != null) OnFigureSet(figure);
                }
                else
                {
                    // An invalid drop returns the figure to the line and plays the wrong-move
                    // sound.
                    FiguresLine.ReturnToTheLine(figure);
                    SoundManager.Instance.PlaySfx(SFX.WrongMove);
                }
                Board.HighlightFigure(null);
                break;
            case Gesture.GestureState.Cancelled:
            case Gesture.GestureState.Failed:
                Board.HighlightFigure(null);
                FiguresLine.ReturnToTheLine(figure);
                break;
        }
    }

    [ContextMenu("Spawn drop")]
    private void SpawnDrop()
    {
        // The drop's unpack event hands out a cleaner through OnBonusDropUnpacked.
        var drop = Instantiate(Prefabs.BonusDrop);
        drop.OnUnpacked += OnBonusDropUnpacked;
        SoundManager.Instance.PlaySfx(SFX.BonusDropAppears);
    }

    /// <summary>
    /// Static, so the count carries across Gameplay instances. Every fifth counted loss shows the
    /// cross-promo interstitial and the others show a skippable video; for example, losses 1 to 4
    /// show video and loss 5 shows cross-promo.
    /// </summary>
    private static int _adType = 0;

    /// <summary>
    /// Keeps two turn countdowns in the session, with int.MinValue meaning "not started". A
    /// countdown is only set, not decremented, on the call that starts it. The video-bonus
    /// countdown keeps falling below zero until a turn meets every condition; that turn spawns a
    /// drop and restarts it. The regular countdown is only advanced here and is used up in
    /// EndOfTurn.
    /// </summary>
    private void CalculateCleaners(bool isLevelUp)
    {
        // Если отсчёт чистильщиков в видеожвачках ещё не запущен
        if (GameSession.Instance.VideoCleanerTurnsCounter == int.MinValue)
        {
            // Запускаем его
            GameSession.Instance.VideoCleanerTurnsCounter = Help.Random.Next(Level.Instance.BonusCleanerMin, Level.Instance.BonusCleanerMax);
        }
        else // Иначе уменьшаем его
        {
            // For example, a countdown started at 3 reaches 0 on the third following call, and a
            // drop can spawn then if the board is filled enough, a rewarded video is available and
            // the move was not a winning one.
            GameSession.Instance.VideoCleanerTurnsCounter--;
        }

        // Если чистильщик в видеожвачках выпадает в этом ходу
        if (AdHelper.HasRewardedVideo &&
            GameSession.Instance.VideoCleanerTurnsCounter <= 0 &&
            !isLevelUp &&
            Board.CalculateFill() >= Level.Instance.BonusCleanerFieldFill)
        {
            // Запускаем заново чистильщик в видеожвачках
            GameSession.Instance.VideoCleanerTurnsCounter = int.MinValue;
            // Спавним его
            SpawnDrop();
        }

        // Если отсчёт обычных чистильщиков ещё не запущен
        if (GameSession.Instance.CleanerTurnsCounter == int.MinValue)
        {
            // Запускаем его
            GameSession.Instance.CleanerTurnsCounter = Level.Instance.GetCleanerStep(Player.Instance.Level);
        }
        else // Иначе уменьшаем его
        {
            // Once this goes to zero or below, the next EndOfTurn may offer a cleaner instead of a
            // normal figure.
            GameSession.Instance.CleanerTurnsCounter--;
        }
    }

    /// <summary>
    /// CheckGameOver runs first. On game over the else branch runs, and Lost may already have
    /// nulled the session, so a figure is generated only while the session still exists. A cleaner
    /// replaces the normal figure only if the level is high enough, the countdown has run out and
    /// the line holds no cleaner.
    /// </summary>
    private void EndOfTurn()
    {
        // Если отсчёт обычных чистильщиков выпадает на этот ход,
        // игра не окончена, 
        // текущий уровень >= минимального уровня, с которого нужно спавнить чистильщики
        // и на линии всё ещё нет чистильщика
        if (!CheckGameOver() &&
            Player.Instance.Level >= Level.Instance.CleanerMinLevel &&
            GameSession.Instance.CleanerTurnsCounter <= 0 && FiguresLine.CleanersCount < 1)
        {
            // Генерируем чистильщик вместо обычной фигуры
            GameSession.Instance.CleanerTurnsCounter = int.MinValue;
            // Resetting the countdown to int.MinValue makes CalculateCleaners start a new one on
            // the next turn.
            FiguresLine.GenerateCleaner();
        }
        else
            if (GameSession.Instance != null)
            FiguresLine.GenerateFigure();

        // Если поле заполнено на 100%
        if (Board.CalculateFill() == 1)
        {
            // A board that is completely full is cleared and pays back 5 turns, so play can
            // continue.
            Board.Clear();
            GameSession.Instance.Turns += 5;
        }

        // Пропуск фигуры на первом уровне

        if (Player.Instance.Level == 1 && GameSession.Instance != null &&
            GameSession.Instance.Turns == Level.Instance.GetTurnsForLevel(1) - 5)
        {
            // Fires when the level-1 turn count equals its starting value minus 5; for example, a
            // start of 20 triggers it at 15 turns left.
            TutorialSkipFigure();
        }
    }

    /// <summary>
    /// Skips are ignored until the skip tutorial enables them. A skip costs a turn like a
    /// placement; passing Turns == 0 as isLevelUp keeps a bonus drop from spawning on the last
    /// turn.
    /// </summary>
    private void OnFigureSkipButtonPressed(object sender, System.EventArgs e)
    {
        if (!GameSession.Instance.SkippingEnabled)
            return;

        GameSession.Instance.Turns--;
        // если Turns == 0, то посчитать клинеров как для уровня-апа
        // иначе посчитать клинеров как для обычного хода
        CalculateCleaners(GameSession.Instance.Turns == 0);
        EndOfTurn();
        if (OnFigureSkipped != null)
            OnFigureSkipped();
    }

    /// <summary>
    /// Returns true when every target Value is zero; an empty target list also counts as a win.
    /// </summary>
    private bool CheckLevelUp()
    {
        var win = true;
        for (var i = 0; i < GameSession.Instance.Targets.Count; i++)
        {
            if (GameSession.Instance.Targets[i].Value != 0)
            {
                win = false;
                break;
            }
        }
        return win;
    }

    private void OnBonusDropUnpacked(object sender, System.EventArgs e)
    {
        FiguresLine.GenerateCleaner(true);
        GameAnalytics.NewDesignEvent("RewardedVideo:BonusDrop", 1f);
    }

    [ContextMenu("Level Up")]
    private void LevelUp()
    {
        // The round is logged with three digits, for example "Round 007", together with the turns
        // left.
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "Round " + Player.Instance.Level.ToString("000"), GameSession.Instance.Turns);

        Board.Clear();
        // Changing Level raises OnLevelChanged, which updates the round label.
        Player.Instance.Level++;

        GameSession.Instance.CleanerTurnsCounter = int.MinValue;
        // Lets the rewarded-video continue be offered again in the new round.
        GameSession.Instance.VideoContinueUsed = false;

        // Rebuilds turns, colours, the line and targets for the new level before the session is
        // saved.
        UpdateLevelStuff();
        GameSession.Instance.Save();
    }

    [ContextMenu("Go to last medal level")]
    private void MaxMedalLevel()
    {
        Board.Clear();
        // Jumps to the last entry of the medal score table and rebuilds the round with clearStart
        // true.
        Player.Instance.Level = Const.MEDALS_SCORES[Const.MEDALS_SCORES.Length - 1];
        UpdateLevelStuff(true, false);
        GameSession.Instance.Save();
    }

    [ContextMenu("Reset level to 1")]
    private void ResetLevel()
    {
        Board.Clear();
        Player.Instance.Level = 1;
        UpdateLevelStuff();
        GameSession.Instance.Save();
    }

    [ContextMenu("Generate cleaner")]
    private void GenerateCleaner()
    {
        FiguresLine.GenerateCleaner(true);
    }

    [ContextMenu("Set turns: 100")]
    private void GiveTurns()
    {
        GameSession.Instance.Turns = 100;
    }

    /// <summary>
    /// Returns true whenever turns are at zero or below, even when the continue dialog is only
    /// being offered. The continue is offered once per round, when a rewarded video is available;
    /// any other dialog answer ends in Lost.
    /// </summary>
    private bool CheckGameOver()
    {
        if (GameSession.Instance.Turns <= 0)
        {
            // Если есть доступ к видеорекламе и ходы закончились первый раз,
            // предлагаем морганцу посмотреть видео чтобы добавить ему +5 ходов
            if (AdHelper.HasRewardedVideo &&
                !GameSession.Instance.VideoContinueUsed)
            {
                DialogManager.Instance.OpenDialog(new DialogIntention<AnimationInTransition, AnimationOutTransition>(Dialogs.MovesOut, null, (d, a) =>
                {
                    if (a == "POSITIVE")
                    {
                        // Если морганец посмотрел ролик: +5 ходов, фигура-чистильщик,
                        // запоминаем что морганцу уже была предложена эта реклама

                        GameSession.Instance.Turns += Const.MOVES_VIDEO_BONUS;
                        // Watching the video adds Const.MOVES_VIDEO_BONUS turns plus a free
                        // cleaner, and marks the continue as used.
                        FiguresLine.GenerateCleaner(true);
                        GameSession.Instance.VideoContinueUsed = true;
                        // Считаем сколько раз показали морганцу дополнительные ходы
                        // за просмотр видеорекламы
                        GameAnalytics.NewDesignEvent("RewardedVideo:Continue", 1f);
                    }
                    else
                    {
                        Lost();
                    }
                }));
            }
            else
            {
                Lost();
            }

            return true;
        }

        return false;
    }

    private void Lost()
    {
        Board.Clear();
        Board.AnimateOut();

        // Показываем кросс-промо и интерстишиелы

        if(!Player.Instance.IsNoAdsPurchased)
        {
            // An ad is shown only when no-ads has not been bought and the continue video was not
            // watched this round.
            if(!GameSession.Instance.VideoContinueUsed)
            {
                _adType++;
                if(_adType % 5 == 0)
                {
                    AdHelper.ShowCrossPromoInterstitial();
                }
                else
                {
                    AdHelper.ShowSkippableVideo();
                }
            }
        }

        // The session is nulled and its save file deleted, so the next GameSession.Load starts
        // over.
        GameSession.Instance = null;
        Storage.Delete(GameSession.FILE_NAME);
        // The splash loads over this screen with a temporary transition; its callback hooks up the
        // exit, replay and medal buttons and stores the scene.
        SceneManager.Instance.LoadScene(new TemporaryInTransition(Scenes.LoseSplash, this, "AnimationOut", "AnimationIn", null, (scene) =>
        {
            RoundLostSplash splash = Help.GetRootComponent<RoundLostSplash>(scene);
            splash.ExitButton.OnPressed += OnExitPressed;
            splash.ReplayButton.OnPressed += OnRestartPressed;
            splash.Medal.Button.OnPressed += OnMedalPressed;
            _roundLostSplash = scene;
        }, SFX.RoundLost));

        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, "Round " + Player.Instance.Level.ToString("000"));
    }

    private void OnRestartPressed(object sender, System.EventArgs e)
    {
        SceneManager.Instance.UnloadScene(new TemporaryOutTransition(_roundLostSplash, this, "AnimationIn", "AnimationOut"));
        Board.AnimateIn();

        // Reloads the session after the save file was deleted in Lost. OnTurnsChanged is
        // subscribed again because the earlier subscription belonged to the discarded instance.
        GameSession.Load(this);

        GameSession.Instance.OnTurnsChanged += OnTurnsChanged;

        OnTurnsChanged(GameSession.Instance.Turns);
        OnLevelChanged(Player.Instance.Level);

        // Uses the default clearStart true, so the current level starts fresh.
        UpdateLevelStuff();
    }

    private void OnExitPressed(object sender, System.EventArgs e)
    {
        // Unloads the gameplay scene at once, then animates the splash out and shows the start
        // screen.
        SceneManager.Instance.UnloadScene(new ImmediateSceneTransition(gameObject.scene));
        SceneManager.Instance.SwitchScene(
            new AnimationOutTransition(_roundLostSplash),
            new AnimationInTransition(Scenes.StartScreen),
            SceneManager.TransitionType.Single);
    }

    private void OnMedalPressed(object sender, System.EventArgs e)
    {
        SceneManager.Instance.UnloadScene(new ImmediateSceneTransition(gameObject.scene));

        SceneManager.Instance.SwitchScene(
            new AnimationOutTransition(_roundLostSplash),
            new AnimationInTransition(Scenes.StartScreen, null, "ShowForMedals",
            (scene) =>
            {
                // The start screen opens in its "ShowForMedals" state, and the Medals scene is
                // loaded on top once it is ready.
                SceneManager.Instance.LoadScene(new AnimationInTransition(Scenes.Medals));
            }),
            SceneManager.TransitionType.Single);
    }

    /// <summary>
    /// With clearStart true it builds turns, colours, the line and targets for the current level.
    /// The target views are rebuilt in every case from the session targets.
    /// </summary>
    private void UpdateLevelStuff(bool clearStart = true, bool keepCleaners = false)
    {
        var stepLevel = Level.Instance.DifficultyStep;

        if (clearStart)
        {
            GameSession.Instance.Turns = Level.Instance.GetTurnsForLevel(Player.Instance.Level);

            // Starts from every ColorType except Cleaner, then removes random colours until
            // colorsCount remain.
            GameSession.Instance.Colors = new List<Block.ColorType>((Block.ColorType[])System.Enum.GetValues(typeof(Block.ColorType)));
            GameSession.Instance.Colors.Remove(Block.ColorType.Cleaner);

            // Integer division adds one colour every AddColorEvery levels, capped at
            // MaximumColors. For example, 3 starting colours and a step of 4 give 3 + 8 / 4 = 5
            // colours at level 9.
            var colorsCount = Level.Instance.StartedColors + (Player.Instance.Level - 1) / Level.Instance.AddColorEvery;

            if (colorsCount > Level.Instance.MaximumColors)
            { colorsCount = Level.Instance.MaximumColors; }

            while (true)
            {
                if (GameSession.Instance.Colors.Count > colorsCount)
                {
                    GameSession.Instance.Colors.RemoveAt(Help.Random.Next(GameSession.Instance.Colors.Count));
                }
                else { break; }
            }

            FiguresLine.Refill(keepCleaners);

            if (GameSession.Instance.Targets == null)
            {
                GameSession.Instance.Targets = new List<Target>();
            }
            else
            {
                GameSession.Instance.Targets.Clear();
            }

            // Level 1 has shape 0 worth stepLevel, and level 2 has one random shape worth twice
            // that. Later levels pick distinct shapes and spread extra steps over them: levels 3,
            // 4 and 5 get 0, 1 and 3 extra steps on two shapes, and level 6 and up get level - 3
            // extra steps on three shapes.
            switch (Player.Instance.Level)
            {
                case 1:
                    GameSession.Instance.Targets.Add(new Target(0, stepLevel));
                    break;
                case 2:
                    GameSession.Instance.Targets.Add(new Target(Help.Random.Next(1, 17), stepLevel * 2));
                    break;
                default:
                    int pieces;
                    int points;

                    if (Player.Instance.Level <= 5)
                    {
                        pieces = 2;
                        if (Player.Instance.Level < 5)
                        {
                            points = Player.Instance.Level - 3;
                        }
                        else { points = Player.Instance.Level - 2; }
                    }
                    else 
                    { 
                        pieces = 3;
                        points = Player.Instance.Level - 3;
                    }

                    List<int> list = new List<int>();

                    // Above LateGameLevel every shape in Targets.All can be picked; otherwise only
                    // the first 17 indices.
                    int jmax = Player.Instance.Level > Level.Instance.LateGameLevel ? Targets.All.Length : 17;

                    for (int j = 0; j < jmax; j++) //Если Player.Instance.Level <= LateGameLevel - кладём в список только индексы ачивок без белого крестика
                    {
                        list.Add(j);
                    }

                    for (int i = 0; i < pieces; i++)
                    {
                        int index = Help.Random.Next(list.Count);
                        int shape = list[index];

                        // Removing the picked index keeps the shapes in one round distinct. This
                        // requires jmax to be at least pieces.
                        list.RemoveAt(index);

                        GameSession.Instance.Targets.Add(new Target(shape, stepLevel));
                    }

                    for (int i = 0; i < points; i++)
                    {
                        // Each extra step goes to a random target, so one target can receive
                        // several; at level 8, for example, 5 steps are spread over three targets.
                        GameSession.Instance.Targets[Help.Random.Next(GameSession.Instance.Targets.Count)].Value += stepLevel;
                    }
                    break;
            }


            // Orders targets by descending Weight; equal weights compare as 0, so their order is
            // not fixed.
            GameSession.Instance.Targets.Sort(TargetsSorting);

            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "Round " + Player.Instance.Level.ToString("000"));
        }

        for (int i = 0; i < TargetsView.Count; i++)
        {
            Destroy(TargetsView[i].gameObject);
        }
        TargetsView.Clear();

        for (int i = 0; i < GameSession.Instance.Targets.Count; i++)
        {
            var target = Instantiate(Prefabs.TargetView);
            target.Generate(GameSession.Instance.Targets[i]);
            target.Counter.Color = TurnsCounter.Counter.Color;
            target.Value = GameSession.Instance.Targets[i].Value;
            target.transform.SetParent(Panel);
            // Centres the views on the panel with an extra 10 units when there is more than one.
            // With three targets and a spacing of 140, x comes to -130, 10 and 150.
            target.transform.localPosition =
                new Vector3(-0.5f * (GameSession.Instance.Targets.Count - 1) * TargetsShift +
                            i * TargetsShift + (GameSession.Instance.Targets.Count > 1 ? 10 : 0), 0, 0);
            target.transform.localScale = Vector3.one;

            TargetsView.Add(target);
        }
    }

    /// <summary>
    /// Comparison for List.Sort that puts heavier targets first.
    /// </summary>
    private int TargetsSorting(Target a, Target b)
    {
        if (a.Weight == b.Weight)
        {
            return 0;
        }
        return (a.Weight > b.Weight) ? (-1) : 1;
    }

    /// <summary>
    /// Animates the board and every Block in the scene out.
    /// </summary>
    public void AnimateOut()
    {
        Board.AnimateOut();

        var blocks = FindObjectsOfType<Block>();
        if (blocks == null)
            return;

        for (int i = 0; i < blocks.Length; i++)
        {
            blocks[i].AnimateOut();
        }
    }

    [ContextMenu("Start tutorial")]
    private void TutorialFirstPhase()
    {
        // After the scripted AI move, only the second line figure may be dragged, and the first
        // placement moves on to the rotation phase.
        Tutorial.FirstAiStep(FiguresLine, Board, () =>
        {
            _lockedFigure = FiguresLine[1];

            OnFigureSet += TutorialSecondPhase;
            _hand = Tutorial.FirstPlayersMove(FiguresLine, Board);
            _hand.transform.parent = transform;
        });
    }

    private void TutorialSecondPhase(Figure figure)
    {
        OnFigureSet -= TutorialSecondPhase;

        if (_hand != null)
        {
            Destroy(_hand.gameObject);
            _hand = null;
        }

        // An empty placeholder figure matches no line figure, so every drag is cancelled while the
        // player learns to rotate.
        _lockedFigure = new GameObject().AddComponent<Figure>();

        _hand = Tutorial.Rotation(FiguresLine, Board);
        _hand.transform.parent = transform;

        // Rotating the first line figure moves on to the assembling phase.
        FiguresLine[0].OnRotated += TutorialThirdPhase;
    }

    private void TutorialThirdPhase(Figure figure)
    {
        figure.OnRotated -= TutorialThirdPhase;

        // The placeholder is destroyed, and only the first line figure, the one just rotated, may
        // be dragged until a target is assembled.
        Destroy(_lockedFigure.gameObject);

        _lockedFigure = FiguresLine[0];

        if (_hand != null)
        {
            Destroy(_hand.gameObject);
            _hand = null;
        }

        OnTargetAssembled += TutorialEndPhase;
        _hand = Tutorial.AssemblingTarget(FiguresLine, Board);
        _hand.transform.parent = transform;
    }

    private void TutorialEndPhase(Figure figure)
    {
        OnTargetAssembled -= TutorialEndPhase;
        // Unlocks dragging for all figures, locks board cells and hands over to
        // Tutorial.FinishMainPhase.
        _lockedFigure = null;
        Board.LockCells();

        if (_hand != null)
        {
            Destroy(_hand.gameObject);
            _hand = null;
        }

        Tutorial.FinishMainPhase();
    }

    private void TutorialSkipFigure()
    {
        OnFigureSkipped += SkippedFigureTutorialEnd;
        // Skipping is enabled only from here, and the hand points at the skip button until the
        // player skips.
        GameSession.Instance.SkippingEnabled = true;

        _hand = Tutorial.SkippingTurn(FiguresLine.SkipButton);
        _hand.transform.parent = transform;
    }

    private void SkippedFigureTutorialEnd()
    {
        OnFigureSkipped -= SkippedFigureTutorialEnd;

        if (_hand != null)
        {
            Destroy(_hand.gameObject);
            _hand = null;
        }

        // The main tutorial ends only after the skip lesson.
        Player.Instance.MainTutorial = false;
    }

    /// <summary>
    /// The session check is needed because exit and loss set the session to null before this screen
    /// is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        if (GameSession.Instance != null)
        {
            GameSession.Instance.OnTurnsChanged -= OnTurnsChanged;
        }

        Player.Instance.OnLevelChanged -= OnLevelChanged;

        if (Game.Instance != null)
        {
            Game.Instance.Pause -= OnResignActive;
        }

        Appodeal.HideBanner();
    }

    private void OnResignActive()
    {
        // Nothing is saved during the main tutorial, so an interrupted tutorial is not kept as a
        // session.
        if (Player.Instance.MainTutorial)
            return;

        if (GameSession.Instance != null)
        {
            GameSession.Instance.Save();
        }
    }

    #region IBinarySerializable implementation
    /// <summary>
    /// Writes the board then the figures line; Deserialize reads them back in the same order.
    /// </summary>
    public void Serialize(BinaryWriter writer)
    {
        Board.Serialize(writer);
        FiguresLine.Serialize(writer);
    }

    public void Deserialize(BinaryReader reader)
    {
        Board.Deserialize(reader);
        FiguresLine.Deserialize(reader);
    }
    #endregion

    public override void OnBackButtonPressed()
    {
        // The hardware back button opens the same options dialog as the menu button.
        OnMenuButtonPressed(this, System.EventArgs.Empty);
    }
}
