// Stand-in for Unity's built-in components and assets (Camera, Animator, AudioSource/AudioClip, colliders, renderers, Mesh, Material, ParticleSystem, Canvas): state only, no rendering, physics or sound.
namespace UnityEngine
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    /// <summary>A camera whose screen is 640 x 1136 pixels; screen pixels are world units, origin at the screen's bottom-left.</summary>
    public class Camera : Behaviour
    {
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public float orthographicSize = 5f;

        /// <summary>The first active, enabled camera of the loaded scenes (and DontDestroyOnLoad).</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (c.enabled)
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public int pixelWidth
        {
            get => 640;
        }

        public int pixelHeight
        {
            get => 1136;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return position;
        }
    }

    /// <summary>What GetCurrentAnimatorStateInfo reports about the playing state.</summary>
    public struct AnimatorStateInfo
    {
        private readonly string _name;
        private readonly float _normalizedTime;

        internal AnimatorStateInfo(string name, float normalizedTime)
        {
            _name = name;
            _normalizedTime = normalizedTime;
        }

        public bool IsName(string name)
        {
            return _name != null && _name == name;
        }

        /// <summary>0 at the start, 1 at the end; keeps growing after the end (the clip does not loop).</summary>
        public float normalizedTime
        {
            get => _normalizedTime;
        }
    }

    /// <summary>Plays named clips of known lengths; at a clip's end its end values are written into the fields and
    /// properties of the GameObject's components, as the clip's curves would have left them.</summary>
    public class Animator : Behaviour
    {
        /// <summary>Length of a state that was never added with AddClip.</summary>
        public const float DefaultClipLength = 0.25f;

        private sealed class Clip
        {
            public float Length;
            public KeyValuePair<string, object>[] EndValues;
        }

        private Dictionary<string, Clip> _clips = new Dictionary<string, Clip>();
        private Dictionary<string, string> _boolStates = new Dictionary<string, string>();
        private Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        private string _state;
        private float _elapsed;
        private bool _ended;

        /// <summary>Stand-in extra: a clip of that length; at its end each named public field or property of the
        /// components on this GameObject is set to the value.</summary>
        public void AddClip(string name, float length, params KeyValuePair<string, object>[] endValues)
        {
            _clips[name] = new Clip { Length = Math.Max(0f, length), EndValues = endValues ?? new KeyValuePair<string, object>[0] };
        }

        /// <summary>Stand-in extra: SetBool(parameter, true) (or SetTrigger(parameter)) plays that clip.</summary>
        public void AddBoolState(string parameter, string clipName)
        {
            _boolStates[parameter] = clipName;
        }

        /// <summary>Starts the state from its beginning.</summary>
        public void Play(string stateName)
        {
            _state = stateName;
            _elapsed = 0f;
            _ended = false;
        }

        public void SetBool(string name, bool value)
        {
            bool old;
            _bools.TryGetValue(name, out old);
            _bools[name] = value;
            string clip;
            if (value && !old && _boolStates.TryGetValue(name, out clip))
            {
                Play(clip);
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (_state == null)
            {
                return new AnimatorStateInfo(null, 0f);
            }
            float length = LengthOf(_state);
            float t = length > 0f ? _elapsed / length : (_ended ? 1f : 0f);
            if (_ended && t < 1f)
            {
                t = 1f;
            }
            return new AnimatorStateInfo(_state, t);
        }

        private float LengthOf(string state)
        {
            Clip clip;
            return _clips.TryGetValue(state, out clip) ? clip.Length : DefaultClipLength;
        }

        /// <summary>Called by the engine after Update each frame.</summary>
        internal void Advance(float deltaTime)
        {
            if (_state == null)
            {
                return;
            }
            _elapsed += deltaTime;
            if (!_ended && _elapsed >= LengthOf(_state) - 1e-6f)
            {
                _ended = true;
                Clip clip;
                if (_clips.TryGetValue(_state, out clip))
                {
                    ApplyEndValues(clip.EndValues);
                }
            }
        }

        private void ApplyEndValues(KeyValuePair<string, object>[] values)
        {
            foreach (var pair in values)
            {
                foreach (Component c in gameObject.GetComponents<Component>())
                {
                    const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public;
                    FieldInfo field = c.GetType().GetField(pair.Key, flags);
                    if (field != null && !field.IsInitOnly)
                    {
                        field.SetValue(c, Convert(pair.Value, field.FieldType));
                        continue;
                    }
                    PropertyInfo property = c.GetType().GetProperty(pair.Key, flags);
                    if (property != null && property.CanWrite && property.GetIndexParameters().Length == 0)
                    {
                        property.SetValue(c, Convert(pair.Value, property.PropertyType));
                    }
                }
            }
        }

        private static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
            {
                return value;
            }
            return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>A silent clip with a name and a length in seconds.</summary>
    public sealed class AudioClip : Object
    {
        private float _length;

        public AudioClip()
        {
        }

        public float length
        {
            get => _length;
            set => _length = value;
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, _length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
        }
    }

    /// <summary>Plays nothing; Play and PlayOneShot are reported on the log ("Audio: play &lt;clip&gt;", "Audio: sfx &lt;clip&gt;").</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        private bool _playing;
        private double _startTime;

        /// <summary>True after Play until Stop, or until the clip's length has passed when not looping.</summary>
        public bool isPlaying
        {
            get
            {
                if (!_playing || clip == null)
                {
                    return false;
                }
                return loop || Engine._time - _startTime < clip.length;
            }
        }

        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            _playing = true;
            _startTime = Engine._time;
            Debug.Log("Audio: play " + clip.name);
        }

        public void Stop()
        {
            _playing = false;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip != null)
            {
                Debug.Log("Audio: sfx " + clip.name);
            }
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

    public class Material : Object
    {
        /// <summary>Stand-in extra: a material with no shader.</summary>
        public Material()
        {
        }
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    /// <summary>Vertex data only.</summary>
    public sealed class Mesh : Object
    {
        private List<Vector3> _vertices = new List<Vector3>();

        public int vertexCount
        {
            get => _vertices.Count;
        }

        public void SetVertices(List<Vector3> inVertices)
        {
            _vertices = new List<Vector3>(inVertices);
        }

        public void SetUVs(int channel, List<Vector2> uvs)
        {
        }

        public void SetColors(List<Color> inColors)
        {
        }

        public void SetTriangles(List<int> inTriangles, int submesh)
        {
        }

        public void RecalculateBounds()
        {
        }

        public void RecalculateNormals()
        {
        }

        internal override Object CloneAsset()
        {
            var copy = (Mesh)base.CloneAsset();
            copy._vertices = new List<Vector3>(_vertices);
            return copy;
        }
    }

    /// <summary>Plays nothing.</summary>
    public class ParticleSystem : Component
    {
    }

    public class Canvas : Behaviour
    {
    }
}
