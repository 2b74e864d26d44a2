using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnitySceneManager = UnityEngine.SceneManagement.SceneManager;

/// <summary>
/// Runs scene transitions: loads scenes additively, advances the transitions every frame and
/// unloads the scenes that went out. Created on demand on a DontDestroyOnLoad object.
/// </summary>
public class SceneManager : MonoBehaviour
{
    /// <summary>
    /// How SwitchScene orders its two transitions.
    /// </summary>
    public enum TransitionType
    {
        /// <summary>Out and in at once.</summary>
        Single,
        /// <summary>Out, then in.</summary>
        Sequently,
        /// <summary>In, then out.</summary>
        Popup,
        /// <summary>Waits until no other transition runs, then out, then in.</summary>
        Queued
    }

    /// <summary>
    /// One transition in a job.
    /// </summary>
    private sealed class Entry
    {
        public SceneTransition Transition;
        public bool IsIn;
        public SceneTransition SceneFrom;
        public bool Begun;
        public bool Done;
        public bool Follower;
        public int Frame = -1;
    }

    /// <summary>
    /// Steps run one after the other; the entries of a step run together.
    /// </summary>
    private sealed class Job
    {
        public readonly List<Entry[]> Steps = new List<Entry[]>();
        public int Index;
        public bool Queued;
        public bool Running;
        public Entry WaitFor;
    }

    private static SceneManager _instance;

    private readonly List<Job> _jobs = new List<Job>();

    public static SceneManager Instance
    {
        get
        {
            if (_instance == null)
            {
                var go = new GameObject("SceneManager");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<SceneManager>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Root screens of the loaded scenes, bottom to top; scenes on their way out are left out.
    /// </summary>
    public IEnumerable<SceneScreen> Screens
    {
        get
        {
            var screens = new List<SceneScreen>();
            for (int i = 0; i < UnitySceneManager.sceneCount; i++)
            {
                Scene scene = UnitySceneManager.GetSceneAt(i);
                if (!scene.isLoaded || IsLeaving(scene))
                    continue;

                SceneScreen root = SceneTransition.FindRoot(scene);
                if (root != null)
                    screens.Add(root);
            }

            return screens;
        }
    }

    /// <summary>
    /// Loads the transition's scene and brings it in.
    /// </summary>
    public void LoadScene(SceneTransition transition)
    {
        Add(false, null, new[] { Make(transition, true) });
    }

    /// <summary>
    /// Takes the transition's scene out and unloads it.
    /// </summary>
    public void UnloadScene(SceneTransition transition)
    {
        Add(false, null, new[] { Make(transition, false) });
    }

    /// <summary>
    /// Replaces a scene by another; every kind ends with the old one unloaded and the new one loaded.
    /// </summary>
    public void SwitchScene(SceneTransition outTransition, SceneTransition inTransition, TransitionType type)
    {
        Entry exit = Make(outTransition, false);
        Entry enter = Make(inTransition, true);
        switch (type)
        {
            case TransitionType.Single:
                Add(false, null, new[] { exit, enter });
                break;
            case TransitionType.Sequently:
                Add(false, null, new[] { exit }, new[] { enter });
                break;
            case TransitionType.Popup:
                Add(false, null, new[] { enter }, new[] { exit });
                break;
            default:
                Add(true, null, new[] { exit }, new[] { enter });
                break;
        }
    }

    /// <summary>
    /// Takes a scene out once <paramref name="previous"/> (e.g. its in-transition) has ended; the out
    /// transition gets that scene when it has none.
    /// </summary>
    internal void UnloadAfter(SceneTransition previous, SceneTransition next)
    {
        Entry before = Find(previous);
        Entry entry = Make(next, false);
        entry.SceneFrom = previous;
        Add(false, before != null && !before.Done ? before : null, new[] { entry });
    }

    /// <summary>
    /// True while the transition waits or runs.
    /// </summary>
    internal bool IsActive(SceneTransition transition)
    {
        Entry entry = Find(transition);
        return entry != null && !entry.Done;
    }

    private void Update()
    {
        // A finished job may let a waiting one start within the same frame.
        for (int pass = 0; pass < 8; pass++)
        {
            bool finished = false;
            foreach (Job job in _jobs.ToArray())
            {
                if (_jobs.Contains(job))
                {
                    Advance(job);
                    finished |= !_jobs.Contains(job);
                }
            }

            if (!finished)
                break;
        }
    }

    private static Entry Make(SceneTransition transition, bool isIn)
    {
        return transition == null ? null : new Entry { Transition = transition, IsIn = isIn };
    }

    private void Add(bool queued, Entry waitFor, params Entry[][] steps)
    {
        var job = new Job { Queued = queued, WaitFor = waitFor };
        foreach (Entry[] step in steps)
        {
            Entry[] entries = System.Array.FindAll(step, e => e != null);
            if (entries.Length > 0)
                job.Steps.Add(entries);
        }

        if (job.Steps.Count == 0)
            return;

        _jobs.Add(job);
        Advance(job);
    }

    private Entry Find(SceneTransition transition)
    {
        foreach (Job job in _jobs)
        {
            foreach (Entry[] step in job.Steps)
            {
                foreach (Entry entry in step)
                {
                    if (entry.Transition == transition)
                        return entry;
                }
            }
        }

        return null;
    }

    private bool IsLeaving(Scene scene, Entry except = null)
    {
        foreach (Job job in _jobs)
        {
            if (!job.Running || job.Index >= job.Steps.Count)
                continue;

            foreach (Entry entry in job.Steps[job.Index])
            {
                if (entry != except && !entry.IsIn && entry.Begun && !entry.Done && entry.Transition.Scene == scene)
                    return true;
            }
        }

        return false;
    }

    private bool CanStart(Job job)
    {
        if (job.WaitFor != null && !job.WaitFor.Done)
            return false;
        if (!job.Queued)
            return true;

        // Queued: no other job runs, and queued jobs start in their order.
        bool earlier = true;
        foreach (Job other in _jobs)
        {
            if (other == job)
                earlier = false;
            else if (other.Running || (earlier && other.Queued))
                return false;
        }

        return true;
    }

    /// <summary>
    /// Starts the job when it may, begins its current step and updates it once per frame; goes on
    /// to the next step as soon as one ends.
    /// </summary>
    private void Advance(Job job)
    {
        if (!job.Running)
        {
            if (!CanStart(job))
                return;
            job.Running = true;
        }

        while (job.Index < job.Steps.Count)
        {
            Entry[] step = job.Steps[job.Index];
            foreach (Entry entry in step)
            {
                if (!entry.Begun)
                    Begin(entry);
            }

            bool pending = false;
            foreach (Entry entry in step)
            {
                if (!entry.Done)
                    Tick(entry);
                pending |= !entry.Done;
            }

            if (pending)
                return;
            job.Index++;
        }

        _jobs.Remove(job);
    }

    private void Begin(Entry entry)
    {
        entry.Begun = true;
        SceneTransition transition = entry.Transition;

        if (entry.IsIn)
        {
            string name = transition.SceneName;
            if (string.IsNullOrEmpty(name))
            {
                Debug.LogWarning("SceneManager: an in-transition without a scene name");
                entry.Done = true;
                return;
            }

            Scene scene = Load(name);
            transition.Loaded(scene);
            return;
        }

        if (transition.Scene == default(Scene) && entry.SceneFrom != null)
            transition.SetScene(entry.SceneFrom.Scene);

        Scene leaving = transition.Scene;
        if (!leaving.isLoaded)
        {
            // Already gone: nothing to take out.
            entry.Done = true;
            transition.Finished();
            return;
        }

        // A second out-transition of a scene that is already leaving only waits for it to go.
        entry.Follower = IsLeaving(leaving, entry);
        if (!entry.Follower)
            transition.Leaving();
    }

    private void Tick(Entry entry)
    {
        SceneTransition transition = entry.Transition;
        Scene scene = transition.Scene;

        if (!scene.isLoaded)
        {
            // Unloaded by someone else: an out-transition has its end, an in-transition is dropped.
            entry.Done = true;
            if (!entry.IsIn)
                transition.Finished();
            return;
        }

        if (entry.Follower || entry.Frame == Time.frameCount)
            return;

        entry.Frame = Time.frameCount;
        transition.Update();
        if (transition.State != TransitionState.Completed)
            return;

        entry.Done = true;
        if (!entry.IsIn)
            Unload(scene);
        transition.Finished();
    }

    private static Scene Load(string name)
    {
        UnitySceneManager.LoadScene(name, LoadSceneMode.Additive);

        // The newest scene of that name is the one just loaded.
        Scene scene = default(Scene);
        for (int i = UnitySceneManager.sceneCount - 1; i >= 0; i--)
        {
            Scene candidate = UnitySceneManager.GetSceneAt(i);
            if (candidate.name == name)
            {
                scene = candidate;
                break;
            }
        }

        Debug.Log("Scene loaded: " + name);
        return scene;
    }

    private static void Unload(Scene scene)
    {
        string name = scene.name;
        UnitySceneManager.UnloadSceneAsync(scene);
        Debug.Log("Scene unloaded: " + name);
    }
}
