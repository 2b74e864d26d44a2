/*
 * Shows an integer in a text label and reads it back by parsing the label text, passing 0 to
 * Help.ParseInt as the fallback.
 */
using UnityEngine;

[AddComponentMenu( "Cubica/GUI/Counters/ValueCounter" )]
public class ValueCounter : MonoBehaviour
{
	public TextLabel Counter;

	public virtual int Value
	{
		get
		{
			return Help.ParseInt( Counter.Text, 0 );
		}

		set
		{
			Counter.Text = value.ToString();
		}
	}
}
