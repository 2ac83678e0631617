/*
 * Serializable record pairing a stat's name with its float value.
 */
using UnityEngine;

[System.Serializable]
public class GameOverStatTracker
{
	public string statName;
	public float statValue;
}
