// Stand-in for Unity's small static services and attributes (Debug, Application, Input, Time, Resources, TextAsset, inspector attributes): log lines, key input and time come from the Engine.
namespace UnityEngine
{
    using System;
    using System.IO;
    using System.Text;

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }

    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    /// <summary>Each message goes to Application.logMessageReceived and, as one line, to Debug.Output
    /// (messages as they are, "Warning: ...", "Error: ...", "Exception: &lt;Type&gt;: &lt;message&gt;" plus its stack trace).</summary>
    public static class Debug
    {
        private static TextWriter _output = Console.Out;

        /// <summary>Where log lines are written; default Console.Out; null for silence.</summary>
        public static TextWriter Output
        {
            get => _output;
            set => _output = value;
        }

        public static void Log(object message)
        {
            Write(ToText(message), "", LogType.Log, null);
        }

        public static void LogWarning(object message)
        {
            Write(ToText(message), "", LogType.Warning, "Warning: ");
        }

        public static void LogError(object message)
        {
            Write(ToText(message), "", LogType.Error, "Error: ");
        }

        /// <summary>The message is "&lt;exception type&gt;: &lt;message&gt;", as Unity's.</summary>
        public static void LogException(Exception exception)
        {
            if (exception == null)
            {
                return;
            }
            string condition = exception.GetType().Name + ": " + exception.Message;
            Write(condition, exception.StackTrace ?? "", LogType.Exception, "Exception: ");
        }

        private static string ToText(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        private static void Write(string condition, string stackTrace, LogType type, string prefix)
        {
            TextWriter output = _output;
            if (output != null)
            {
                var line = new StringBuilder();
                line.Append(prefix).Append(condition);
                if (type == LogType.Exception && stackTrace.Length > 0)
                {
                    line.Append(Environment.NewLine).Append(stackTrace);
                }
                output.WriteLine(line.ToString());
            }
            Application.RaiseLog(condition, stackTrace, type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static int targetFrameRate = -1;

        /// <summary>Stand-in extra: set by Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Engine.DataPath.</summary>
        public static string persistentDataPath
        {
            get => Engine.DataPath;
        }

        /// <summary>Logs "Application.OpenURL: &lt;url&gt;".</summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }

        /// <summary>Logs "Application.Quit" and sets QuitRequested.</summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            QuitRequested = true;
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler == null)
            {
                return;
            }
            foreach (LogCallback h in handler.GetInvocationList())
            {
                try
                {
                    h(condition, stackTrace, type);
                }
                catch (Exception e)
                {
                    TextWriter output = Debug.Output;
                    if (output != null)
                    {
                        output.WriteLine("Exception in a log handler: " + e.GetType().Name + ": " + e.Message);
                    }
                }
            }
        }
    }

    public enum KeyCode
    {
        Escape = 27
    }

    /// <summary>Keys: only Escape, pressed through Engine.PressBack (down during one frame).</summary>
    public static class Input
    {
        public static bool multiTouchEnabled = true;

        public static bool GetKeyDown(KeyCode key)
        {
            return key == KeyCode.Escape && Engine._backDown;
        }
    }

    /// <summary>Game time advanced by Engine.Frame.</summary>
    public static class Time
    {
        public static float deltaTime
        {
            get => Engine._deltaTime;
        }

        public static int frameCount
        {
            get => Engine._frameCount;
        }
    }

    /// <summary>Assets registered with Engine.RegisterResource, built once and cached.</summary>
    public static class Resources
    {
        /// <summary>The asset; for a prefab, the GameObject or the component T on its root; null when not registered or of another type.</summary>
        public static T Load<T>(string path) where T : Object
        {
            Object asset = Engine.LoadResource(path);
            if (asset is T)
            {
                return (T)asset;
            }
            var go = asset as GameObject;
            if (go != null && typeof(Component).IsAssignableFrom(typeof(T)))
            {
                return go.GetComponent<T>();
            }
            return null;
        }
    }

    /// <summary>Text or bytes, e.g. a config file.</summary>
    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        public TextAsset(string text)
        {
            _bytes = Encoding.UTF8.GetBytes(text ?? "");
        }

        public byte[] bytes
        {
            get => (byte[])_bytes.Clone();
        }

        public string text
        {
            get => Encoding.UTF8.GetString(_bytes);
        }

        public override string ToString()
        {
            return text;
        }
    }
}
