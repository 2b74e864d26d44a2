/*
 * Toggle whose press always checks it rather than flipping its state.
 */
using UnityEngine;
using System;

[AddComponentMenu( "Cubica/GUI/Buttons/Broken Button" )]
public class BrokenButton : ToogleButton
{
  protected override void OnPressedAction(object sender, EventArgs e)
  {
    IsChecked = true;
  }
}
