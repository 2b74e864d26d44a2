/*
 * One board square: it holds at most one block as a child and colors its sprite from its checker
 * shade and the day or night mode, with green or red tints used to preview drops.
 */
using UnityEngine;

[AddComponentMenu("Cubica/Cell")]
public class Cell : MonoBehaviour
{
	public tk2dSprite Sprite;

	private Block _content;

	[HideInInspector]
	public bool IsDark;

	public Block Content
	{
		get { return _content; }
		set
		{
			// Clearing only detaches the block from the cell without destroying it; callers
			// destroy it or reuse it.
			if (value == null)
			{
				if (_content != null)
				{
					_content.transform.parent = null;
					_content = null;
				}
			}
			else
			{
				_content = value;
				_content.transform.parent = transform;
				// Sets the block 0.5 in front of the cell so it draws over the cell sprite.
				_content.transform.localPosition = new Vector3(0, 0, -0.5f);
			}
		}
	}

	public void SetNormalColor(bool night)
	{
		Sprite.color = IsDark
						? ((night) ? Palette.LightNight : Palette.Gray)
						: ((night) ? Palette.DarkNight : Palette.LightGray);
	}

	/// <summary>
	/// available picks a green tint for a legal drop and red otherwise, each chosen by night mode
	/// and checker shade.
	/// </summary>
	public void SetHighlightColor(bool night, bool available)
	{
		if (night)
		{
			if (available)
				Sprite.color = IsDark ? Palette.GreenNightHL : Palette.GreenDarkNightHL;
			else
				Sprite.color = IsDark ? Palette.RedNightHL : Palette.RedDarkNightHL;
		}
		else
		{
			if (available)
				Sprite.color = IsDark ? Palette.GreenDarkHL : Palette.GreenHL;
			else
				Sprite.color = IsDark ? Palette.RedDarkHL : Palette.RedHL;
		}
	}
}
