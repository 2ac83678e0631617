/*
 * Plays the assigned boss woosh sound, after activating its object tree and enabling its sound.
 */
using UnityEngine;

public class RobotBossApexAnimHelper : MonoBehaviour
{
	public AudioSettingsController wooshBoss;
	
	public void PlayWooshBoss()
	{
		if(null != wooshBoss)
		{
			wooshBoss.gameObject.ActivateRecursively();
			wooshBoss.TryEnableSound();
			wooshBoss.PlayAudio(Railrider.Instance);
		}
	}
}
