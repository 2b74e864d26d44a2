/*
 * Tween containers and leaf steps that make up the tween tree. Reset hands the run to every child
 * and clears their progress, so a reused tree starts over. Seek then receives the node's local
 * time and passes each child its own local time. After each child's step, the containers check the
 * run's Ended flag and stop at once, so nothing more runs once the run has ended mid-frame.
 */
using System;
using UnityEngine;

namespace Tween
{
    /// <summary>Runs its tweens one after another; each starts (reads its start values) when reached.</summary>
    public class Sequence : BaseTween
    {
        private readonly BaseTween[] _items;
        private readonly float _duration;
        /// <summary>
        /// Index of the first step not yet finished. Steps before it are skipped, so each gets its
        /// final Seek only once.
        /// </summary>
        private int _next;

        public Sequence(params BaseTween[] items)
        {
            _items = items ?? new BaseTween[0];
            foreach (var item in _items)
                _duration += item.Duration;
        }

        public override float Duration
        {
            get { return _duration; }
        }

        internal override void Reset(TweenRun run)
        {
            base.Reset(run);
            _next = 0;
            foreach (var item in _items)
                item.Reset(run);
        }

        internal override void Seek(float t)
        {
            var run = Run;
            var offset = 0f;
            for (var i = 0; i < _items.Length; i++)
            {
                var item = _items[i];
                var d = item.Duration;
                var end = offset + d;
                if (i >= _next)
                {
                    // Later steps are not reached yet, and returning here keeps them from calling
                    // Begin and reading their start values too early.
                    if (t < offset)
                        return;

                    // A passed step is sought to exactly its length so it applies its end value (p
                    // = 1), even when a long frame jumps over it. E.g. with steps of 1 s and 2 s
                    // at t = 1.5, the first gets Seek(1) and _next becomes 1, then the second gets
                    // Seek(0.5); at t = 3.4 the second gets Seek(2.4).
                    if (i < _items.Length - 1 && (t >= end || t >= _duration))
                    {
                        item.Seek(d);
                        _next = i + 1;
                    }
                    else
                    {
                        // The last step ends exactly on the sequence's end and may overshoot past it.
                        item.Seek(t >= _duration ? d + (t - _duration) : t - offset);
                    }

                    if (run.Ended)
                        return;
                }

                offset = end;
            }
        }
    }

    /// <summary>Runs its tweens together; ends when the longest ends.</summary>
    public class Union : BaseTween
    {
        private readonly BaseTween[] _items;
        /// <summary>
        /// Marks the items that have had their final Seek, so they are not touched again.
        /// </summary>
        private readonly bool[] _done;
        private readonly float _duration;

        public Union(params BaseTween[] items)
        {
            _items = items ?? new BaseTween[0];
            _done = new bool[_items.Length];
            foreach (var item in _items)
                _duration = Mathf.Max(_duration, item.Duration);
        }

        public override float Duration
        {
            get { return _duration; }
        }

        internal override void Reset(TweenRun run)
        {
            base.Reset(run);
            for (var i = 0; i < _items.Length; i++)
            {
                _done[i] = false;
                _items[i].Reset(run);
            }
        }

        internal override void Seek(float t)
        {
            var run = Run;
            for (var i = 0; i < _items.Length; i++)
            {
                if (_done[i])
                    continue;

                var d = _items[i].Duration;
                if (d < _duration)
                {
                    // Shorter tweens stop at their own end; the longest may overshoot with an ease.
                    _done[i] = t >= d;
                    // E.g. with items of 1 s and 2 s at t = 1.3, the first gets Seek(1) and is
                    // marked done, while the second gets Seek(1.3).
                    _items[i].Seek(Mathf.Min(t, d));
                }
                else
                {
                    _items[i].Seek(t);
                }

                if (run.Ended)
                    return;
            }
        }
    }

    /// <summary>Waits the given seconds.</summary>
    public class Delay : BaseTween
    {
        private readonly float _time;

        public Delay(float seconds)
        {
            _time = Mathf.Max(0f, seconds);
        }

        public override float Duration
        {
            get { return _time; }
        }

        internal override void Seek(float t)
        {
        }
    }

    /// <summary>Restarts its tween each time it ends (start values are read again); never ends.</summary>
    public class RepeatForever : BaseTween
    {
        private readonly BaseTween _inner;
        /// <summary>
        /// Run time at which the current lap began.
        /// </summary>
        private float _lapStart;

        public RepeatForever(BaseTween tween)
        {
            _inner = tween ?? new Delay(0f);
        }

        public override float Duration
        {
            get { return float.PositiveInfinity; }
        }

        internal override void Reset(TweenRun run)
        {
            base.Reset(run);
            _lapStart = 0f;
            _inner.Reset(run);
        }

        internal override void Seek(float t)
        {
            var run = Run;
            while (true)
            {
                var d = _inner.Duration;
                var local = t - _lapStart;
                // E.g. a 1 s tween sought from 0 straight to t = 2.5 finishes two laps with
                // Seek(1), resetting after each so Begin reads new start values, then gets
                // Seek(0.5) with _lapStart = 2.
                if (local < d)
                {
                    _inner.Seek(local);
                    return;
                }

                _inner.Seek(d);
                if (run.Ended)
                    return;

                _lapStart += d;
                _inner.Reset(run);

                // A lap that takes no time runs once per frame.
                if (d <= 0f)
                    return;
            }
        }
    }

    /// <summary>
    /// Calls an action when reached. repeat: true (default) = called every time the step is
    /// reached (each lap of a RepeatForever); false = called only the first time.
    /// </summary>
    public class InvokeAction : BaseTween
    {
        private readonly Action _action;
        private readonly bool _repeat;
        /// <summary>
        /// _reached is cleared by Reset, so it blocks repeat calls only within one lap, e.g. while
        /// the last step of a Sequence is sought every frame. _called survives Reset, so with
        /// repeat false the action runs once for the object's whole life.
        /// </summary>
        private bool _reached;
        private bool _called;

        public InvokeAction(Action action, bool repeat = true)
        {
            _action = action;
            _repeat = repeat;
        }

        public override float Duration
        {
            get { return 0f; }
        }

        internal override void Reset(TweenRun run)
        {
            base.Reset(run);
            _reached = false;
        }

        internal override void Seek(float t)
        {
            if (_reached)
                return;

            _reached = true;
            if (_called && !_repeat)
                return;

            _called = true;
            if (_action != null)
                _action();
        }
    }
}
