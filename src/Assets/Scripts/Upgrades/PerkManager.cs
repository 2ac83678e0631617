/*
 * Serializable class with no fields; its constructor does nothing.
 */
using UnityEngine;

[System.Serializable]
public class PerkManager  {

	public PerkManager() {
	}

}
