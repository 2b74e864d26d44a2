/*
 * Dialog that offers a rewarded video. The video button closes it with POSITIVE when the video was
 * watched and with NEGATIVE otherwise, including when no video is loaded. The close button closes
 * it with no result.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu( "Cubica/Dialogs/Video ADs" )]
public class VideoAdsDialog : Dialog
{
  [Header( "UI" )]
  public ClickButton VideoAdsButton;

  public Button CloseButton;

  protected override void Start()
  {
    base.Start();

    VideoAdsButton.OnPressed += OnVideoButtonPressed;
    CloseButton.OnPressed += OnCloseButtonPressed;
  }

  private void OnVideoButtonPressed(object sender, EventArgs e)
  {
    // show rewarded video
    AdHelper.ShowRewardedVideo(res =>
		{
			// trigger result
			Close( res ? "POSITIVE" : "NEGATIVE" );
		});
  }

  private void OnCloseButtonPressed(object sender, EventArgs e)
  {
    Close();
  }
}
