/*
 * Button that moves its Top sprite by PressOffset along y while pressed and puts it back at its
 * saved position on release.
 */
using UnityEngine;

[AddComponentMenu( "Cubica/GUI/Buttons/Click Button" )]
public class ClickButton : Button
{
  [Header( "Parts" )]
	public tk2dBaseSprite		Top;

	public tk2dBaseSprite		Bottom;

	public MonoBehaviour		Content;
	
	public float 				    PressOffset;

	protected Vector3			_position;

	protected override void Awake()
	{
		base.Awake();

		// A zero offset is replaced by 3 minus Top's starting y; for a Top at y 8 that gives -5.
		if (PressOffset == 0)
    PressOffset = 3.0f - Top.transform.localPosition.y;
		
		// _position is captured once in Awake and is where ReleaseEffect returns Top.
		_position = Top.transform.localPosition;
	}

	protected override void PressEffect()
	{
		Top.transform.localPosition = Help.Translate( _position, 0.0f, PressOffset, 0.0f );
		base.PressEffect();
	}
	
	protected override void ReleaseEffect()
	{
		Top.transform.localPosition = _position;
		base.ReleaseEffect();
	}
}
