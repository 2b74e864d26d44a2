using UnityEngine;

namespace Tween
{
    /// <summary>
    /// Base of position, rotation and scale tweens: Space.Self (default) acts on the local values,
    /// Space.World on the world ones; only the channels in Axes are written.
    /// </summary>
    public abstract class TransformTween : IntervalTween
    {
        private readonly Space _space;
        private readonly Axes _axes;

        protected TransformTween(float time, Space space, Axes axes) : base(time)
        {
            _space = space;
            _axes = axes;
        }

        protected Transform Transform
        {
            get { return Target.transform; }
        }

        protected bool World
        {
            get { return _space == Space.World; }
        }

        protected Vector3 ReadPosition()
        {
            return World ? Transform.position : Transform.localPosition;
        }

        protected void WritePosition(Vector3 value)
        {
            var v = Mask(ReadPosition(), value);
            if (World)
                Transform.position = v;
            else
                Transform.localPosition = v;
        }

        /// <summary>The channels of value in Axes, the others from current.</summary>
        protected Vector3 Mask(Vector3 current, Vector3 value)
        {
            var a = (int)_axes;
            return new Vector3(
                (a & 1) != 0 ? value.x : current.x,
                (a & 2) != 0 ? value.y : current.y,
                (a & 4) != 0 ? value.z : current.z);
        }

        /// <summary>Unclamped interpolation, exact at p = 0 and p = 1.</summary>
        protected static Vector3 Lerp(Vector3 a, Vector3 b, float p)
        {
            return new Vector3(a.x * (1f - p) + b.x * p, a.y * (1f - p) + b.y * p, a.z * (1f - p) + b.z * p);
        }
    }

    /// <summary>Moves to a position.</summary>
    public class PositionTo : TransformTween
    {
        protected Vector3 From;
        protected Vector3 To;

        public PositionTo(Vector3 position, float time, Space space = Space.Self, Axes axes = Axes.XYZ)
            : base(time, space, axes)
        {
            To = position;
        }

        public PositionTo(float x, float y, float z, float time, Space space = Space.Self, Axes axes = Axes.XYZ)
            : this(new Vector3(x, y, z), time, space, axes)
        {
        }

        protected override void Begin()
        {
            From = ReadPosition();
        }

        protected override void Apply(float p)
        {
            WritePosition(Lerp(From, To, p));
        }
    }

    /// <summary>Moves by an offset from the position at the step's start.</summary>
    public class PositionBy : PositionTo
    {
        private readonly Vector3 _by;

        public PositionBy(Vector3 offset, float time, Space space = Space.Self)
            : base(Vector3.zero, time, space, Axes.XYZ)
        {
            _by = offset;
        }

        public PositionBy(float x, float y, float z, float time, Space space = Space.Self)
            : this(new Vector3(x, y, z), time, space)
        {
        }

        protected override void Begin()
        {
            base.Begin();
            To = From + _by;
        }
    }

    /// <summary>
    /// Moves to a point (world space by default) along an arc in x/y bulging sideways by
    /// height / 4 of the distance: to the left of the way when side is true, else to the right; z moves straight.
    /// </summary>
    public class PositionDropTo : PositionTo
    {
        private readonly float _height;
        private readonly bool _side;

        public PositionDropTo(Vector3 target, float time, float height = 1f, bool side = false, Space space = Space.World)
            : base(target, time, space, Axes.XYZ)
        {
            _height = height;
            _side = side;
        }

        protected override void Apply(float p)
        {
            var dx = To.x - From.x;
            var dy = To.y - From.y;
            var k = (_side ? 0.5f : -0.5f) * _height;
            var cx = (From.x + To.x) * 0.5f - dy * k;
            var cy = (From.y + To.y) * 0.5f + dx * k;
            var q = 1f - p;
            WritePosition(new Vector3(
                q * q * From.x + 2f * q * p * cx + p * p * To.x,
                q * q * From.y + 2f * q * p * cy + p * p * To.y,
                From.z * q + To.z * p));
        }
    }

    /// <summary>Scales (local scale) to a uniform value on the given axes.</summary>
    public class ScaleTo : TransformTween
    {
        private readonly Vector3 _to;
        private Vector3 _from;

        public ScaleTo(float scale, float time, Axes axes = Axes.XYZ) : base(time, Space.Self, axes)
        {
            _to = new Vector3(scale, scale, scale);
        }

        protected override void Begin()
        {
            _from = Transform.localScale;
        }

        protected override void Apply(float p)
        {
            Transform.localScale = Mask(Transform.localScale, Lerp(_from, _to, p));
        }
    }

    /// <summary>Rotates to Euler angles (degrees), each axis the short way round.</summary>
    public class RotationTo : TransformTween
    {
        private readonly bool _relative;
        private readonly Vector3 _angles;
        private Vector3 _from;
        private Vector3 _end;

        public RotationTo(Vector3 angles, float time, RotationDirection direction = RotationDirection.Short,
            Space space = Space.Self, Axes axes = Axes.XYZ)
            : this(angles, time, space, axes, false)
        {
        }

        public RotationTo(float x, float y, float z, float time, RotationDirection direction = RotationDirection.Short,
            Space space = Space.Self, Axes axes = Axes.XYZ)
            : this(new Vector3(x, y, z), time, space, axes, false)
        {
        }

        internal RotationTo(Vector3 angles, float time, Space space, Axes axes, bool relative)
            : base(time, space, axes)
        {
            _angles = angles;
            _relative = relative;
        }

        protected override void Begin()
        {
            _from = World ? Transform.eulerAngles : Transform.localEulerAngles;
            _end = _relative
                ? _from + _angles
                : _from + new Vector3(Turn(_from.x, _angles.x), Turn(_from.y, _angles.y), Turn(_from.z, _angles.z));
        }

        protected override void Apply(float p)
        {
            var e = Mask(_from, p == 1f ? (_relative ? _end : _angles) : Lerp(_from, _end, p));
            if (World)
                Transform.eulerAngles = e;
            else
                Transform.localEulerAngles = e;
        }

        /// <summary>The shortest signed turn in degrees from angle a to angle b.</summary>
        private static float Turn(float a, float b)
        {
            var d = (b - a) % 360f;
            if (d > 180f)
                d -= 360f;
            else if (d < -180f)
                d += 360f;
            return d;
        }
    }

    /// <summary>Rotates by Euler angles (degrees) from the rotation at the step's start.</summary>
    public class RotationBy : RotationTo
    {
        public RotationBy(float x, float y, float z, float time, Space space = Space.Self)
            : base(new Vector3(x, y, z), time, space, Axes.XYZ, true)
        {
        }
    }
}
