// Stand-in for 2D Toolkit's tk2dColorChanger: holds a colour and gives it to every tk2d sprite under its GameObject.
using UnityEngine;

/// <summary>Sets one colour on all the sprites in its GameObject and children.</summary>
public class tk2dColorChanger : MonoBehaviour
{
    [SerializeField] private Color _color = Color.white;

    public Color Color
    {
        get { return _color; }
        set
        {
            _color = value;
            foreach (tk2dBaseSprite sprite in GetComponentsInChildren<tk2dBaseSprite>(true))
            {
                sprite.color = value;
            }
        }
    }
}
