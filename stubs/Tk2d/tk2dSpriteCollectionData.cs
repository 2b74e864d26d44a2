// Stand-in for 2D Toolkit's tk2dSpriteCollectionData: a sprite atlas with blank art that knows every sprite name.
using UnityEngine;

/// <summary>A sprite atlas: every name has a definition covering the whole (blank) texture.</summary>
public class tk2dSpriteCollectionData : MonoBehaviour
{
    public tk2dSpriteDefinition GetSpriteDefinition(string name)
    {
        return new tk2dSpriteDefinition(name);
    }
}
