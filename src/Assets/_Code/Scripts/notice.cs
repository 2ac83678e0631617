// The game's notice panel (missing from the decompile): the buttons RailriderCamera binds.
using UnityEngine;

/// <summary>
/// This only holds two button references, and has no behaviour of its own.
/// </summary>
public class notice : MonoBehaviour {
	
	public GameObject backbutton;
	public GameObject jionbutton;
}
