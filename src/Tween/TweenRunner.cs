using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace Tween
{
    /// <summary>One run of a root tween on a component.</summary>
    internal sealed class TweenRun
    {
        internal Component Target;
        internal BaseTween Root;
        internal TweenRunner Runner;
        internal double Elapsed;
        internal int StartFrame;
        internal bool Ended;

        /// <summary>Ends the run; none of its later steps run.</summary>
        internal void End()
        {
            if (Ended)
                return;

            Ended = true;
            if (Runner != null)
                Runner.Remove(this);
        }
    }

    /// <summary>
    /// Hidden component added to a GameObject on its first RunTween: advances the object's tweens
    /// every frame while the object is active; they end when it is destroyed.
    /// </summary>
    [AddComponentMenu("")]
    public sealed class TweenRunner : MonoBehaviour
    {
        /// <summary>Time within which a run counts as having reached its end (float rounding).</summary>
        private const double Epsilon = 1e-4;

        private readonly List<TweenRun> _runs = new List<TweenRun>();

        internal void Add(TweenRun run)
        {
            _runs.Add(run);
        }

        internal void Remove(TweenRun run)
        {
            _runs.Remove(run);
        }

        internal void EndAll()
        {
            foreach (var run in _runs.ToArray())
                run.End();
        }

        private void Update()
        {
            if (_runs.Count == 0)
                return;

            ExceptionDispatchInfo error = null;
            // Copied: actions may start or stop tweens on this object while the loop runs.
            foreach (var run in _runs.ToArray())
            {
                if (run.Ended)
                    continue;

                if (run.Target == null)
                {
                    run.End();
                    continue;
                }

                // A run started during this frame first moves in the next one.
                if (run.StartFrame == Time.frameCount)
                    continue;

                try
                {
                    Step(run);
                }
                catch (Exception e)
                {
                    run.End();
                    if (error == null)
                        error = ExceptionDispatchInfo.Capture(e);
                    else
                        Debug.LogException(e);
                }
            }

            if (error != null)
                error.Throw();
        }

        private static void Step(TweenRun run)
        {
            run.Elapsed += Time.deltaTime;
            var duration = run.Root.Duration;
            var done = run.Elapsed >= duration - Epsilon;
            run.Root.Seek(done ? duration : (float)run.Elapsed);
            if (done)
                run.End();
        }

        private void OnDestroy()
        {
            EndAll();
        }
    }

    /// <summary>Running and stopping tweens on components.</summary>
    public static class TweenExtensions
    {
        /// <summary>
        /// Runs the tween on the component's GameObject from the next frame (restarting it when it
        /// already runs). On an inactive object it waits until the object is active.
        /// mode: the clock; Warped is scaled game time (Time.deltaTime).
        /// </summary>
        public static void RunTween(this Component component, BaseTween tween, TimeMode mode = TimeMode.Warped)
        {
            if (component == null || tween == null)
                return;

            if (tween.Run != null)
                tween.Run.End();

            var runner = component.GetComponent<TweenRunner>();
            if (runner == null)
                runner = component.gameObject.AddComponent<TweenRunner>();

            var run = new TweenRun
            {
                Target = component,
                Root = tween,
                Runner = runner,
                StartFrame = Time.frameCount
            };
            tween.Reset(run);
            runner.Add(run);
        }

        /// <summary>Stops the tween (a root given to RunTween); its later steps and actions never run.</summary>
        public static void StopTween(this Component component, BaseTween tween)
        {
            if (tween != null && tween.Run != null && tween.Run.Root == tween)
                tween.Run.End();
        }

        /// <summary>Stops every tween running on the component's GameObject.</summary>
        public static void StopAllTweens(this Component component)
        {
            if (component == null)
                return;

            var runner = component.GetComponent<TweenRunner>();
            if (runner != null)
                runner.EndAll();
        }
    }
}
