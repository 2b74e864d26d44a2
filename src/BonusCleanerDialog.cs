/*
 * Rewarded-video dialog that only adds a Back transform to VideoAdsDialog.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("Cubica/Dialogs/Bonus Cleaner")]
public class BonusCleanerDialog : VideoAdsDialog
{
  public Transform    Back;
}
