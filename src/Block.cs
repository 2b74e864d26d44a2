/*
 * A colored game piece drawn as two sprites, a Main body and a Top face, which Color styles with a
 * dark and a light palette pair. An optional "Blind" overlay sprite is created under Top on demand
 * and removed when blind mode is switched off. AnimateIn and AnimateOut fade every sprite the
 * block has after a short random delay. VerticalBounce lifts and lightens the block, then springs
 * it back to its starting colors. Only the color is saved, and loading it goes through the Color
 * setter, so the sprites are restyled on load.
 */
using System.IO;
using Tween;
using UnityEngine;

[AddComponentMenu("Cubica/Block")]
public class Block : MonoBehaviour, IBinarySerializable
{
	/// <summary>
	/// Side length of one block in world units; Board also uses it as the cell pitch and to size
	/// its drop area.
	/// </summary>
	public const int SIZE = 58;

	public enum ColorType
	{
		Green,
		Blue,
		Red,
		Orange,
		Cyan,
		Yellow,
		Purple,
		Cleaner
	}

	[SerializeField]
	private ColorType _color;

	public ColorType Color
	{
		get { return _color; }
		set
		{
			// The field is stored before the switch because the BlindMode setter below reads
			// _color to pick the overlay sprite.
			_color = value;
			switch (_color)
			{
				case ColorType.Green:
					Main.color = Palette.DarkGreen;
					Top.color = Palette.Green;
					break;

				case ColorType.Blue:
					Main.color = Palette.DarkBlue;
					Top.color = Palette.Blue;
					break;

				case ColorType.Red:
					Main.color = Palette.DarkRed;
					Top.color = Palette.Red;
					break;

				case ColorType.Orange:
					Main.color = Palette.DarkOrange;
					Top.color = Palette.Orange;
					break;

				case ColorType.Cyan:
					Main.color = Palette.DarkCyan;
					Top.color = Palette.Cyan;
					break;

				case ColorType.Yellow:
					Main.color = Palette.DarkYellow;
					Top.color = Palette.Yellow;
					break;

				case ColorType.Purple:
					Main.color = Palette.DarkPurple;
					Top.color = Palette.Purple;
					break;

				case ColorType.Cleaner:
					Main.SetSprite("ClearBlock");
					Main.color = (Player.Instance.NightMode) ? Palette.CleanerLightGray : Palette.CleanerDarkBlue;
					Top.color = Palette.WhiteTransparent;
					break;
			}
			// Runs after every color change so the overlay matches the new color; Player.Instance
			// must already exist.
			BlindMode = Player.Instance.BlindMode;
		}
	}

	public tk2dSprite Main;
	public tk2dSprite Top;

	private tk2dSprite _blind;

	public bool InAction;

	public bool BlindMode
	{
		set
		{
			if (!value)
			{
				if (_blind != null)
				{
					Destroy(_blind.gameObject);
					_blind = null;
				}
			}
			else
			{
				if (_blind == null)
				{
					// Parented to Top so it follows the face during a bounce; z of -0.01 draws it
					// just in front of Top, using the same layer and sprite collection as Main.
					_blind = new GameObject("Blind").AddComponent<tk2dSprite>();
					_blind.transform.parent = Top.transform;
					_blind.transform.localPosition = new Vector3(0f, 0f, -0.01f);
					_blind.gameObject.layer = gameObject.layer;
					_blind.Collection = Main.Collection;
				}
				switch (_color)
				{
					case ColorType.Blue:
						_blind.SetSprite("BlindBlue");
						break;

					case ColorType.Cyan:
						_blind.SetSprite("BlindCyan");
						break;

					case ColorType.Green:
						_blind.SetSprite("BlindGreen");
						break;

					case ColorType.Orange:
						_blind.SetSprite("BlindOrange");
						break;

					case ColorType.Purple:
						_blind.SetSprite("BlindPurple");
						break;

					case ColorType.Red:
						_blind.SetSprite("BlindRed");
						break;

					case ColorType.Yellow:
						_blind.SetSprite("BlindYellow");
						break;
				}
			}
		}
	}

	private void Start()
	{
		AnimateIn();
	}

	private void Update()
	{
		// Top is re-pinned every frame only while InAction is set.
		if (Top == null || !InAction)
		{
			return;
		}
		Fix3D();
	}

	public void SetOpacity(float a)
	{
		// Only alpha changes and RGB is kept; Board sets 0.15 to dim a block under a cleaner
		// preview and 1.0 to restore it.
		Main.color = Help.SetOpacity(Main.color, a);
		Top.color = Help.SetOpacity(Top.color, a);
		if (_blind != null)
		{
			_blind.color = Help.SetOpacity(_blind.color, a);
		}
	}

	public void Fix3D()
	{
		// Top follows Main horizontally, sits 10 units above the block's own origin and keeps its
		// depth.
		this.Top.transform.position = new Vector3(Main.transform.position.x, transform.position.y + 10f, Top.transform.position.z);
	}

	public void VerticalBounce(float delay)
	{
		// The resting colors are captured before any tween runs so both sprites end exactly where
		// they started.
		var topColorTo = Top.color;
		var mainColorTo = Main.color;

		const float upTime = 0.2f;
		const float bounceTime = 0.3f;

		// Pushed slightly forward so the raised top draws over neighbouring blocks during the
		// bounce, and back at its end.
		Top.transform.Translate(0, 0, -0.1f);
		Top.RunTween(new Sequence(
						new Delay(delay),
						new Union(
							new PositionBy(0, 12, 0, upTime),
							ChangeColor.ByRGB(0.1f, 0.1f, 0.1f, upTime)),
						new EaseElasticOut(
							new Union(
								new PositionBy(0, -12, 0, bounceTime),
								new ColorTo(topColorTo, bounceTime, Tween.ColorChannels.RGB)), TweenConst.PI_DIV_4),
						new InvokeAction(() => Top.transform.Translate(0, 0, 0.1f))));

		Main.RunTween(new Sequence(
						new Delay(delay),
						ChangeColor.ByRGB(0.1f, 0.1f, 0.1f, upTime),
						new EaseElasticOut(
							new ColorTo(mainColorTo, bounceTime, Tween.ColorChannels.RGB), TweenConst.PI_DIV_4)));
	}

	public void AnimateIn()
	{
		// Each block gets its own delay in [0, 0.2) seconds, so a group of blocks appears unevenly
		// instead of all at once.
		var delay = (float)Help.Random.NextDouble() * 0.2f;

		OpacityIn(Main, 0.6f, delay);
		OpacityIn(Top, 0.5f, delay);
		if (_blind != null) OpacityIn(_blind, 0.5f, delay);
	}

	public void AnimateOut()
	{
		var delay = (float)Help.Random.NextDouble() * 0.2f;

		OpacityOut(Main, 0.6f, delay);
		OpacityOut(Top, 0.5f, delay);
		if (_blind != null) OpacityOut(_blind, 0.5f, delay);
	}

	public static void OpacityIn(tk2dBaseSprite target, float time, float delay = 0)
	{
		// The current alpha becomes the target: a sprite at alpha 0.8 is set to 0, then eased back
		// to 0.8 after the delay.
		var to = target.color.a;
		target.color = Help.SetOpacity(target.color, 0);

		target.RunTween(
			new Sequence(
				new Delay(delay),
				new EaseExponentialOut(
					new OpacityTo(to, time))),
			TimeMode.Warped);
	}

	public static void OpacityOut(tk2dBaseSprite target, float time, float delay = 0)
	{
		target.RunTween(
			new Sequence(
				new Delay(delay),
				new EaseExponentialOut(
					new OpacityTo(0, time))),
			TimeMode.Warped);
	}

	public void Serialize(BinaryWriter writer)
	{
		// One Int32 per block; Board writes a presence flag before it.
		writer.Write((int)Color);
	}

	public void Deserialize(BinaryReader reader)
	{
		// Assigned through the setter so the sprites and overlay are restyled; Main and Top must
		// already be set.
		Color = (ColorType)reader.ReadInt32();
	}
}
