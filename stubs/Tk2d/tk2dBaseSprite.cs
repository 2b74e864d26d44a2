// Stand-in for 2D Toolkit's tk2dBaseSprite: a sprite with blank art that holds its colour, sprite name, flips and collection.
using UnityEngine;

/// <summary>
/// Base of the sprites. Any sprite name is accepted and nothing is drawn; the state is kept in
/// serialized fields so that Instantiate copies it.
/// </summary>
public class tk2dBaseSprite : MonoBehaviour
{
    [SerializeField] protected Color _color = Color.white;
    [SerializeField] protected string _spriteName = "";
    [SerializeField] protected bool _flipX;
    [SerializeField] protected bool _flipY;
    [SerializeField] protected tk2dSpriteCollectionData _collection;

    /// <summary>Tint of the sprite (white by default).</summary>
    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }

    /// <summary>The shown sprite; its name is the last one given to SetSprite.</summary>
    public tk2dSpriteDefinition CurrentSprite
    {
        get { return new tk2dSpriteDefinition(_spriteName); }
    }

    public bool FlipX
    {
        get { return _flipX; }
        set { _flipX = value; }
    }

    public bool FlipY
    {
        get { return _flipY; }
        set { _flipY = value; }
    }

    public tk2dSpriteCollectionData Collection
    {
        get { return _collection; }
        set { _collection = value; }
    }

    /// <summary>Shows the named sprite; every name is accepted.</summary>
    public void SetSprite(string name)
    {
        _spriteName = name ?? "";
    }
}
