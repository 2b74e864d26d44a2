using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Small helpers; the extension forms allow both Help.X(v, ..) and v.X(..).
/// </summary>
public static class Help
{
    /// <summary>
    /// Shared random source of the game.
    /// </summary>
    public static System.Random Random = new System.Random();

    /// <summary>
    /// Parses an integer written with invariant culture, or returns the fallback on bad text.
    /// </summary>
    public static int ParseInt(string text, int fallback)
    {
        int value;
        return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : fallback;
    }

    /// <summary>
    /// Parses a float written with invariant culture, or returns the fallback on bad text.
    /// </summary>
    public static float ParseFloat(string text, float fallback)
    {
        float value;
        return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : fallback;
    }

    public static Color SetOpacity(this Color color, float a)
    {
        color.a = a;
        return color;
    }

    public static Vector3 Translate(this Vector3 v, float x, float y, float z)
    {
        return new Vector3(v.x + x, v.y + y, v.z + z);
    }

    public static T[] GetEnumValues<T>()
    {
        return (T[])Enum.GetValues(typeof(T));
    }

    /// <summary>
    /// The first T on the scene's root objects, or null.
    /// </summary>
    public static T GetRootComponent<T>(this Scene scene) where T : Component
    {
        foreach (GameObject root in scene.GetRootGameObjects())
        {
            T component = root.GetComponent<T>();
            if (component != null)
                return component;
        }

        return null;
    }

    /// <summary>
    /// "1.2" gives version 1.2; bad text gives 0.0.
    /// </summary>
    public static Version ToVersion(this string text)
    {
        Version version;
        return Version.TryParse(text, out version) ? version : new Version(0, 0);
    }
}
