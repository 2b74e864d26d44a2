using UnityEngine;

namespace Tween
{
    /// <summary>
    /// Changes the colour of the target's tk2dBaseSprite (the target itself, else the one on its
    /// GameObject; without one the step just waits). Only the chosen channels are written.
    /// </summary>
    public class ColorTo : IntervalTween
    {
        internal const int Alpha = 8;

        private readonly int _channels;
        private readonly bool _relative;
        private readonly Color _value;
        private Color _from;
        private Color _to;
        private tk2dBaseSprite _sprite;

        public ColorTo(Color color, float time, ColorChannels channels = ColorChannels.RGBA)
            : this(color, time, (int)channels, false)
        {
        }

        internal ColorTo(Color value, float time, int channels, bool relative) : base(time)
        {
            _value = value;
            _channels = channels;
            _relative = relative;
        }

        protected override void Begin()
        {
            _sprite = Target as tk2dBaseSprite;
            if (_sprite == null)
                _sprite = Target.GetComponent<tk2dBaseSprite>();
            if (_sprite == null)
                return;

            _from = _sprite.color;
            _to = _relative
                ? new Color(_from.r + _value.r, _from.g + _value.g, _from.b + _value.b, _from.a + _value.a)
                : _value;
        }

        protected override void Apply(float p)
        {
            if (_sprite == null)
                return;

            var c = _sprite.color;
            _sprite.color = new Color(
                Mix(1, c.r, _from.r, _to.r, p),
                Mix(2, c.g, _from.g, _to.g, p),
                Mix(4, c.b, _from.b, _to.b, p),
                Mix(Alpha, c.a, _from.a, _to.a, p));
        }

        /// <summary>The channel interpolated when it is chosen, else its current value.</summary>
        private float Mix(int channel, float current, float from, float to, float p)
        {
            return (_channels & channel) != 0 ? from * (1f - p) + to * p : current;
        }
    }

    /// <summary>Changes only the alpha of the target's colour.</summary>
    public class OpacityTo : ColorTo
    {
        public OpacityTo(float alpha, float time) : base(new Color(0f, 0f, 0f, alpha), time, Alpha, false)
        {
        }
    }

    /// <summary>Relative colour changes.</summary>
    public class ChangeColor : ColorTo
    {
        private ChangeColor(Color delta, float time, int channels) : base(delta, time, channels, true)
        {
        }

        /// <summary>Adds dr, dg, db to the colour the target has when the step starts.</summary>
        public static ChangeColor ByRGB(float dr, float dg, float db, float time)
        {
            return new ChangeColor(new Color(dr, dg, db, 0f), time, (int)ColorChannels.RGB);
        }
    }
}
