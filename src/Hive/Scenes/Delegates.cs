/// <summary>
/// Called once when a dialog has closed, with its result (or its cancel result).
/// </summary>
public delegate void DialogHandler(Dialog dialog, string result);

/// <summary>
/// Called with the scene a transition has loaded or unloaded.
/// </summary>
public delegate void SceneLoadedHandler(UnityEngine.SceneManagement.Scene scene);
