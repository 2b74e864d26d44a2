/*
 * Fills the round-up splash. OnLoaded shows the medal at the index passed as data. Start writes
 * the next level number into a button and widens the button's sliced sprites and box collider so
 * they fit the text.
 */
using UnityEngine;
using Hive;

/// <summary>
/// Round up splash.
/// </summary>
[AddComponentMenu("Cubica/Screens/RoundUp Splash")]
public class RoundUpSplash : SceneScreen
{
    public MedalView Medal;
    public ClickButton CurrentLevel;

    /// <summary>
    /// <see cref="SceneScreen.OnLoaded(object)"/>.
    /// </summary>
    /// <param name="data">
    /// Index of the replaced <see cref="Medal"/> or -1 if level was increased only.
    /// </param>
    public override void OnLoaded(object data)
    {
        // Anything other than a boxed int, including null, counts as -1, so the medal is left
        // untouched.
        int index = (data != null && data.GetType() == typeof(int)) ? (int)data : -1;
        if (index < 0)
        {
            return;
        }

        this.Medal.gameObject.SetActive(true);
        this.Medal.UpdateView(index);
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    protected override void Start()
    {
        // Base
        base.Start();

        // Fill
        TextLabel levelLabel = (TextLabel)this.CurrentLevel.Content;
        levelLabel.Text = (Player.Instance.Level + 1).ToString();
        levelLabel.Update();
       
        tk2dSlicedSprite top = this.CurrentLevel.Top as tk2dSlicedSprite;
        tk2dSlicedSprite bottom = this.CurrentLevel.Bottom as tk2dSlicedSprite;
        if (top == null || bottom == null)
        {
            return;
        }

        // The width is the text width plus 40 units of padding, and a sprite is never made
        // narrower than it already is. For example, a 30-wide label gives 70, which widens a
        // 60-wide sprite but leaves an 80-wide one as it is.
        float w = levelLabel.Size.x + 40f;
        top.dimensions = new Vector2(w < top.dimensions.x ? top.dimensions.x : w, top.dimensions.y);
        bottom.dimensions = new Vector2(w < bottom.dimensions.x ? bottom.dimensions.x : w, bottom.dimensions.y);

        BoxCollider2D collider = this.CurrentLevel.Collider as BoxCollider2D;
        if (collider == null)
        {
            return;
        }

        collider.size = top.dimensions;
    }
}
