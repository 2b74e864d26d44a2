/*
 * Holds one level goal, a type index and a count, notifying subscribers on every count assignment
 * and saving both as two 32-bit integers.
 */
using System;
using System.IO;

//Artifacts for level goals
public class Target : IBinarySerializable
{
	public int Type;

	private int _value;
	public int Value { 
		get { return _value; }
		set { _value = value; 
			  if(OnValueChanged != null) OnValueChanged(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// int.MinValue marks the weight as not yet computed.
	/// </summary>
	private int _weight = int.MinValue;
	public int Weight { 
		get {
			// Computed on first read by counting true cells of the Targets.All grid for Type, then
			// cached.
			if(_weight == int.MinValue)
			{
				_weight = 0;
				var grid = Targets.All[Type];
				for(var i = 0; i < grid.GetLength(1); i++)
					for(var j = 0; j < grid.GetLength(0); j++)
						if(grid[j, i]) _weight++;
			}

			return _weight; 
		}
	}

	public event EventHandler OnValueChanged;

	public Target(int type, int value)
	{
		Type = type;
		Value = value;
	}

	public Target(BinaryReader reader)
	{
		Deserialize(reader);
	}

	public void Serialize(BinaryWriter writer)
	{
		writer.Write(Type);
		writer.Write(_value);
	}

	public void Deserialize(BinaryReader reader)
	{
		Type = reader.ReadInt32();
		// Goes through Value so OnValueChanged fires on load too.
		Value = reader.ReadInt32();
	}
}
