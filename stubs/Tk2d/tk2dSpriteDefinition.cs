// Stand-in for 2D Toolkit's tk2dSpriteDefinition: a sprite's name and the texture corners of its (blank) art.
using UnityEngine;

/// <summary>One sprite of a collection.</summary>
public class tk2dSpriteDefinition
{
    public string name;

    /// <summary>Texture coordinates of the corners: bottom-left, bottom-right, top-left, top-right.</summary>
    public Vector2[] uvs;

    public tk2dSpriteDefinition(string name)
    {
        this.name = name;
        uvs = new[] { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f) };
    }
}
