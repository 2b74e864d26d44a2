using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Opens dialog scenes on top of the others, queues dialogs and closes them. Created on demand on a
/// DontDestroyOnLoad object.
/// </summary>
public class DialogManager : MonoBehaviour
{
    /// <summary>
    /// An open dialog (from OpenDialog until its handler has run).
    /// </summary>
    internal sealed class Record
    {
        public DialogIntention Intention;
        public SceneTransition In;
        public Dialog Dialog;
        public bool Closing;
        public bool Finished;
    }

    private static DialogManager _instance;

    private readonly List<Record> _open = new List<Record>();

    private readonly Queue<DialogIntention> _queue = new Queue<DialogIntention>();

    public static DialogManager Instance
    {
        get
        {
            if (_instance == null)
            {
                var go = new GameObject("DialogManager");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<DialogManager>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// The newest open dialog (also while it opens or closes), else null.
    /// </summary>
    public Dialog TopDialog
    {
        get
        {
            for (int i = _open.Count - 1; i >= 0; i--)
            {
                if (_open[i].Dialog != null)
                    return _open[i].Dialog;
            }

            return null;
        }
    }

    /// <summary>
    /// Opens the dialog now, on top of the others.
    /// </summary>
    public void OpenDialog(DialogIntention intention)
    {
        if (intention == null)
            return;

        var record = new Record { Intention = intention };
        _open.Add(record);

        if (intention.Sfx != null)
            SoundManager.Instance.PlaySfx(intention.Sfx);
        else
            SoundManager.Instance.PlaySfx(Game.DefaultDialogOpenSfxs);

        SceneTransition transition = intention.CreateIn();
        transition.Setup(intention.SceneName, default(Scene), intention.Data, intention.PostLoadHandler, null);
        transition.RootFound = root =>
        {
            record.Dialog = root as Dialog;
            if (record.Dialog != null)
                record.Dialog.Record = record;
        };
        transition.AfterLoad = intention.LoadedHandler;
        record.In = transition;

        try
        {
            SceneManager.Instance.LoadScene(transition);
        }
        finally
        {
            if (record.Dialog == null)
            {
                Debug.LogWarning("DialogManager: no Dialog in scene " + intention.SceneName);
                _open.Remove(record);
            }
        }
    }

    /// <summary>
    /// Opens the dialog once every open dialog has closed (queued ones open in order).
    /// </summary>
    public void QueueDialog(DialogIntention intention)
    {
        if (intention == null)
            return;

        _queue.Enqueue(intention);
        OpenQueued();
    }

    /// <summary>
    /// Closes every open dialog of that scene (null: all) with its cancel result; without animation
    /// the scenes are unloaded at once.
    /// </summary>
    public void CloseAll(string sceneName, bool animate)
    {
        foreach (Record record in _open.ToArray())
        {
            if (record.Dialog != null && (sceneName == null || record.Intention.SceneName == sceneName))
                Close(record.Dialog, null, animate);
        }
    }

    /// <summary>
    /// Runs the dialog's out-transition (after its in-transition), then calls its handler once.
    /// </summary>
    internal void Close(Dialog dialog, string result, bool animate)
    {
        Record record = dialog.Record;
        if (record == null)
        {
            // Not opened through a manager: just take the scene out.
            SceneManager.Instance.UnloadScene(animate
                ? new AnimationOutTransition(dialog.gameObject.scene)
                : new ImmediateSceneTransition(dialog.gameObject.scene));
            return;
        }

        if (record.Closing || record.Finished)
            return;
        record.Closing = true;

        if (animate)
            SoundManager.Instance.PlaySfx(Game.DefaultDialogCloseSfxs);

        SceneTransition transition = animate ? record.Intention.CreateOut() : new ImmediateSceneTransition();
        transition.Setup(null, dialog.gameObject.scene, null, scene => Finish(record, result), null);

        if (animate)
            SceneManager.Instance.UnloadAfter(record.In, transition);
        else
            SceneManager.Instance.UnloadScene(transition);
    }

    private void Update()
    {
        // A dialog whose scene went away without Close ends with its cancel result.
        foreach (Record record in _open.ToArray())
        {
            if (!record.Closing && (record.Dialog == null || !record.Dialog.gameObject.scene.isLoaded))
                Finish(record, null);
        }
    }

    private void Finish(Record record, string result)
    {
        if (record.Finished)
            return;
        record.Finished = true;
        _open.Remove(record);

        string final = result ?? record.Intention.CancelResult;
        Debug.Log("Dialog " + record.Intention.SceneName + " closed: " + (final ?? "(none)"));

        try
        {
            if (record.Intention.Handler != null)
                record.Intention.Handler(record.Dialog, final);
        }
        finally
        {
            OpenQueued();
        }
    }

    private void OpenQueued()
    {
        while (_open.Count == 0 && _queue.Count > 0)
            OpenDialog(_queue.Dequeue());
    }
}
