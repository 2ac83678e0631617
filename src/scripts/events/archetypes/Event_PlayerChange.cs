/*
 * Serializable pair of player colours, main and reflect, with settable initial values for a
 * temporary transition.
 */
using UnityEngine;

[System.Serializable]
public class PlayerChange
{
	public Color mainColor = Color.black;
	public Color reflectColor = Color.cyan;

	// for a temporary transition
	public Color InitialMainColor {get; set;}
	public Color InitialReflectColor {get; set;}
}
