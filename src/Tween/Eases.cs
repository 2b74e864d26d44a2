using UnityEngine;

namespace Tween
{
    /// <summary>
    /// Reshapes the progress of its tween over the same duration; ends exactly where the tween ends.
    /// </summary>
    public abstract class Ease : BaseTween
    {
        private readonly BaseTween _inner;

        protected Ease(BaseTween tween)
        {
            _inner = tween ?? new Delay(0f);
        }

        public override float Duration
        {
            get { return _inner.Duration; }
        }

        internal override void Reset(TweenRun run)
        {
            base.Reset(run);
            _inner.Reset(run);
        }

        internal override void Seek(float t)
        {
            var d = _inner.Duration;
            if (d <= 0f || t >= d || float.IsInfinity(d))
                _inner.Seek(t);
            else
                _inner.Seek(d * Shape(Mathf.Max(0f, t / d)));
        }

        /// <summary>Maps progress 0..1 to eased progress (0 at 0, 1 at 1).</summary>
        protected abstract float Shape(float p);
    }

    /// <summary>Starts slowly and speeds up exponentially.</summary>
    public class EaseExponentialIn : Ease
    {
        public EaseExponentialIn(BaseTween tween) : base(tween)
        {
        }

        protected override float Shape(float p)
        {
            return (Mathf.Pow(2f, 10f * p) - 1f) / 1023f;
        }
    }

    /// <summary>Starts fast and slows down exponentially.</summary>
    public class EaseExponentialOut : Ease
    {
        public EaseExponentialOut(BaseTween tween) : base(tween)
        {
        }

        protected override float Shape(float p)
        {
            return (1f - Mathf.Pow(2f, -10f * p)) * (1024f / 1023f);
        }
    }

    /// <summary>Overshoots and springs back to the target; period is in units of the duration.</summary>
    public class EaseElasticOut : Ease
    {
        private readonly float _period;

        public EaseElasticOut(BaseTween tween, float period = 0.3f) : base(tween)
        {
            _period = period > 0f ? period : 0.3f;
        }

        protected override float Shape(float p)
        {
            if (p <= 0f)
                return 0f;

            var s = _period / 4f;
            return Mathf.Pow(2f, -10f * p) * Mathf.Sin((p - s) * 2f * Mathf.PI / _period) + 1f;
        }
    }

    /// <summary>Slow at both ends (half a cosine wave).</summary>
    public class EaseSinInOut : Ease
    {
        public EaseSinInOut(BaseTween tween) : base(tween)
        {
        }

        protected override float Shape(float p)
        {
            return 0.5f * (1f - Mathf.Cos(Mathf.PI * p));
        }
    }
}
