using UnityEngine;

/// <summary>
/// A line or lines of text; Update measures its size from the text.
/// </summary>
public class TextLabel : MonoBehaviour
{
    public string Text = "";

    public Color Color = Color.white;

    public int FontSize = 32;

    public Vector2 Size { get; private set; }

    /// <summary>
    /// Width of the longest line and height of all lines, at half the font size per character.
    /// </summary>
    public void Update()
    {
        string[] lines = (Text ?? "").Split('\n');
        int longest = 0;
        foreach (string line in lines)
            longest = Mathf.Max(longest, line.Length);

        Size = new Vector2(longest * FontSize * 0.5f, lines.Length * FontSize * 1.2f);
    }
}
