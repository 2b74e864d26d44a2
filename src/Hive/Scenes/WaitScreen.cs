using System;
using System.Collections.Generic;
using Hive.Scenes;

/// <summary>
/// A screen shown over everything while the app waits (an ad, a purchase); one per screen class.
/// </summary>
public class WaitScreen : SceneScreen
{
    private sealed class Shown
    {
        public SceneManager Manager;
        public SceneTransition In;
        public Func<SceneTransition> CreateOut;
    }

    private static readonly Dictionary<Type, Shown> _shown = new Dictionary<Type, Shown>();

    /// <summary>
    /// Loads T's scene (its [SceneName]) with a new TIn; does nothing while T is shown.
    /// </summary>
    public static void Show<T, TIn, TOut>()
        where T : WaitScreen
        where TIn : SceneTransition, new()
        where TOut : SceneTransition, new()
    {
        SceneManager manager = SceneManager.Instance;
        Shown shown;
        if (_shown.TryGetValue(typeof(T), out shown) && IsAlive(shown, manager))
            return;

        var transition = new TIn();
        transition.Setup(SceneNameOf(typeof(T)), default(UnityEngine.SceneManagement.Scene), null, null, null);
        _shown[typeof(T)] = new Shown { Manager = manager, In = transition, CreateOut = () => new TOut() };
        manager.LoadScene(transition);
    }

    /// <summary>
    /// Takes T's scene out with a new TOut of the Show call, after its in-transition if that still runs.
    /// </summary>
    public static void Hide<T>() where T : WaitScreen
    {
        Shown shown;
        if (!_shown.TryGetValue(typeof(T), out shown))
            return;
        _shown.Remove(typeof(T));

        if (!IsAlive(shown, SceneManager.Instance))
            return;

        SceneTransition transition = shown.CreateOut();
        transition.Setup(null, shown.In.Scene, null, null, null);
        shown.Manager.UnloadAfter(shown.In, transition);
    }

    /// <summary>
    /// The [SceneName] of the class, else the class name.
    /// </summary>
    private static string SceneNameOf(Type type)
    {
        var attributes = (SceneNameAttribute[])type.GetCustomAttributes(typeof(SceneNameAttribute), false);
        return attributes.Length > 0 ? attributes[0].Name : type.Name;
    }

    /// <summary>
    /// False when the engine was reset (a new manager) or the scene went away.
    /// </summary>
    private static bool IsAlive(Shown shown, SceneManager manager)
    {
        return shown.Manager == manager && (manager.IsActive(shown.In) || shown.In.Scene.isLoaded);
    }
}
