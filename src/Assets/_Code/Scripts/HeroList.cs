// The game's hero list panel (missing from the decompile): the buttons RailriderCamera binds, and the flag it sets when it opens the panel.
using UnityEngine;

/// <summary>
/// This only holds references and a flag, and has no behaviour of its own.
/// </summary>
public class HeroList : MonoBehaviour {
	
	public GameObject backbutton;
	public GameObject joinButton;
	public bool isbool;
}
