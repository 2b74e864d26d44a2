/*
 * Counter that shows how much of a target remains and switches to a green check mark once that
 * value reaches zero or below, with an icon generated from the target type.
 */
using UnityEngine;

using System;

[AddComponentMenu( "Cubica/GUI/Counters/TargetView" )]
public class TargetView : ValueCounter
{
	public TileMesh Icon;

	public override int Value
	{
		set
		{
			// Only the setter is overridden; reading Value still parses the label, so once the
			// check mark shows, the read falls back to ValueCounter's default.
			if (value > 0)
			{
				base.Value = value;
			}
			else
			{
				Counter.Text = "✔";
				Counter.FontSize = 40;
				Counter.Color = Palette.Green;
			}
		}
	}

	public void Generate(Target target)
	{
		// Types below 1 or past the end of Targets.All become 0, and the change is written back
		// into the target.
		if (target.Type <= 0 || target.Type >= Targets.All.Length)
			target.Type = 0;

		Icon.Generate(Targets.All[target.Type]);
	}

	private void OnTargetChanged(object sender, System.EventArgs e)
	{
		Target target = sender as Target;

		if (target == null)
			return;

		Value = target.Value;
	}
}
