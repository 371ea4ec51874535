/*
 * Crop kinds. Random picks take values between none and count.
 */
using UnityEngine;

public enum CropType
{
	none,
	Turnip,
	Carrot,
	Strawberry,
	count
}
