/// <summary>
/// A scene opened by <see cref="DialogManager"/>; closing it runs its out-transition, unloads it and
/// calls its handler once with the result.
/// </summary>
public class Dialog : SceneScreen
{
    /// <summary>
    /// Set by the DialogManager that opened it.
    /// </summary>
    internal DialogManager.Record Record;

    /// <summary>
    /// Closes with the cancel result.
    /// </summary>
    public void Close()
    {
        Close(null);
    }

    /// <summary>
    /// Closes with a result (null: the cancel result); ignored while already closing.
    /// </summary>
    public void Close(string result)
    {
        DialogManager.Instance.Close(this, result, true);
    }

    public override void OnBackButtonPressed()
    {
        Close();
    }
}
