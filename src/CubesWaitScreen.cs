/*
 * Wait-scene screen that comes in through an animation-in transition and leaves with a blend-out;
 * after base setup, its colour changer starts at zero opacity.
 */
using Hive.Scenes;

[SceneName("Wait")]
public class CubesWaitScreen : WaitScreen
{
    public tk2dColorChanger ColorChanger;
    public static void Show()
    {
        Show<CubesWaitScreen, AnimationInTransition, BlendOutTransition>();
    }

    public static void Hide()
    {
        Hide<CubesWaitScreen>();
    }

    protected override void Start()
    {
        base.Start();
        ColorChanger.Color = ColorChanger.Color.SetOpacity(0);
    }
}
