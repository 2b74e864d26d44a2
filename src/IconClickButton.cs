/*
 * Button that swaps its icon to a sprite with a Pressed suffix while it is held, and back on
 * release.
 */
using UnityEngine;

[AddComponentMenu( "Cubica/GUI/Buttons/Icon Click Button" )]
public class IconClickButton : Button
{
  [Header( "Parts" )]
  public tk2dBaseSprite Icon;

  public string         _spriteName;

  private void Start()
  {
    // The icon's starting sprite name is the base: a sprite named Play becomes PlayPressed while
    // held, so both sprites must exist.
    _spriteName = Icon.CurrentSprite.name;
  }

  protected override void PressEffect()
  {
    Icon.SetSprite( _spriteName + "Pressed" );
    base.PressEffect();
  }

  protected override void ReleaseEffect()
  {
    Icon.SetSprite( _spriteName );
    base.ReleaseEffect();
  }
}
