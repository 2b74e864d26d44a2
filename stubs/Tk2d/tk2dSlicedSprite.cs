// Stand-in for 2D Toolkit's tk2dSlicedSprite: a sprite with blank art that also holds its size.
using UnityEngine;

/// <summary>A nine-sliced sprite; <see cref="dimensions"/> is its size in pixels.</summary>
public class tk2dSlicedSprite : tk2dBaseSprite
{
    [SerializeField] private Vector2 _dimensions = new Vector2(100f, 100f);

    public Vector2 dimensions
    {
        get { return _dimensions; }
        set { _dimensions = value; }
    }
}
