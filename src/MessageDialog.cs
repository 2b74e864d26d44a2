/*
 * Message dialog that shows the text passed on load, sizes its background to that text, fades both
 * by the Alpha field, and closes on a tap.
 */
using UnityEngine;

using TouchScript.Gestures;

[AddComponentMenu("Cubica/Dialogs/Message")]
public class MessageDialog : Dialog
{
  [Header("UI")]
  public RectTransform      Back;

  public tk2dBaseSprite     BackSprite;

  public TextLabel          Text;

  public TapGesture         Tap;

  public float              Alpha;

  private float             _prevAlpha = -1.0f;

  public override void OnLoaded(object data)
  {
    base.OnLoaded(data);

    // A null payload shows a default prompt; a payload that is not a string gives null text.
    string message = data == null ? "Tap to continue" : data as string;
    Text.Text = message;
    Text.Update();

    // Text.Update runs first so that Text.Size reflects the new text; the back is made 160 units
    // taller than the text.
    Back.sizeDelta = new Vector2(Back.sizeDelta.x, Text.Size.y + 160.0f);
  }

  protected override void Start()
  {
    base.Start();

    Tap.Tapped += OnTapped;
  }

  void Update()
  {
    // Opacity is reapplied only when Alpha changes; starting _prevAlpha at -1 makes the first
    // frame apply it for any non-negative Alpha.
    if (_prevAlpha == Alpha)
      return;

    _prevAlpha = Alpha;

    BackSprite.color = Help.SetOpacity(BackSprite.color, Alpha);
    Text.Color = Help.SetOpacity(Text.Color, Alpha);
  }

  private void OnTapped(object sender, System.EventArgs e)
  {
    Close();
  }
}
