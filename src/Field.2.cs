using UnityEngine;

public enum CropType
{
	none,
	Turnip,
	Carrot,
	Strawberry,
	/// <summary>
	/// Count sentinel, not a crop; random picks use 1 to count-1.
	/// </summary>
	count
}

/// <summary>
/// SourisBehaviour treats -1 in x or y as no field.
/// </summary>
public struct Vec2i
{
	public int x;
	public int y;
}
