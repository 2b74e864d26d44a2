using System;
using UnityEngine;

namespace Tween
{
    /// <summary>Transform channels a tween touches (bit 1 = x, 2 = y, 4 = z).</summary>
    [Flags]
    public enum Axes
    {
        XY = 3,
        Z = 4,
        XYZ = 7
    }

    /// <summary>Colour channels a colour tween touches (bit 1 = r, 2 = g, 4 = b, 8 = a).</summary>
    [Flags]
    public enum ColorChannels
    {
        RGB = 7,
        RGBA = 15
    }

    /// <summary>How a rotation reaches its target angle.</summary>
    public enum RotationDirection
    {
        /// <summary>The shorter way round, per axis.</summary>
        Short
    }

    /// <summary>Which clock drives a tween.</summary>
    public enum TimeMode
    {
        /// <summary>Scaled game time (Time.deltaTime).</summary>
        Warped
    }

    /// <summary>Constants for tween parameters.</summary>
    public static class TweenConst
    {
        public const float PI_DIV_4 = (float)(Math.PI / 4);
    }

    /// <summary>
    /// A step of animation. A tween is a tree: the root is run on a component with RunTween, and
    /// each node is moved to a time (seconds since the node started) by its parent.
    /// </summary>
    public abstract class BaseTween
    {
        internal TweenRun Run;

        /// <summary>Length in seconds (float.PositiveInfinity for endless tweens).</summary>
        public abstract float Duration { get; }

        /// <summary>The component the tween acts on (null when not running).</summary>
        protected Component Target
        {
            get { return Run != null ? Run.Target : null; }
        }

        /// <summary>Prepares the tween to start again from time 0 in the given run.</summary>
        internal virtual void Reset(TweenRun run)
        {
            Run = run;
        }

        /// <summary>Moves the tween to time t; t may pass Duration under an overshooting ease.</summary>
        internal abstract void Seek(float t);
    }

    /// <summary>
    /// A tween that interpolates over a fixed time. Start values are read by Begin when the step
    /// is first reached; Apply gets progress 0..1 (beyond 1 while an ease overshoots).
    /// </summary>
    public abstract class IntervalTween : BaseTween
    {
        private readonly float _time;
        private bool _begun;

        protected IntervalTween(float time)
        {
            _time = Mathf.Max(0f, time);
        }

        public override float Duration
        {
            get { return _time; }
        }

        internal override void Reset(TweenRun run)
        {
            base.Reset(run);
            _begun = false;
        }

        internal override void Seek(float t)
        {
            if (!_begun)
            {
                _begun = true;
                Begin();
            }

            Apply(_time > 0f ? t / _time : 1f);
        }

        /// <summary>Reads the start values.</summary>
        protected abstract void Begin();

        /// <summary>Sets the value at progress p (exactly 1 at the end).</summary>
        protected abstract void Apply(float p);

        /// <summary>Unclamped linear interpolation.</summary>
        protected static float Lerp(float a, float b, float p)
        {
            return a + (b - a) * p;
        }
    }
}
