// The game's daily check-in panel (missing from the decompile): the buttons RailriderCamera binds and marks.
using UnityEngine;

/// <summary>
/// This only holds button references that RailriderCamera binds, and has no behaviour of its own.
/// </summary>
public class Meiriqiandao : MonoBehaviour {
	
	public GameObject backButton;
	public GameObject getButton;
	public GameObject oneButton;
	public GameObject twoButton;
	public GameObject threeButton;
	public GameObject fourButton;
	public GameObject fiveButton;
	public GameObject sixButton;
	public GameObject sevenButton;
}
