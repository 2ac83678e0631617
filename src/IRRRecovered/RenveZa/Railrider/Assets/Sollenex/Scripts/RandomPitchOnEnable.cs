/*
 * Each time the component is enabled, the attached AudioSource gets a random pitch from minPitch
 * to maxPitch; the source is looked up once and then cached.
 */
using System;
using UnityEngine;


public class RandomPitchOnEnable : MonoBehaviour 
{
	// Member Fields
	protected AudioSource audioSource = null;
	public float minPitch = 0.9f;
	public float maxPitch = 1.1f;
	
	void OnEnable()
	{
		if(null != audioSource)
		{
			audioSource.pitch = UnityEngine.Random.Range(this.minPitch, this.maxPitch);
		}
		else
		{
			audioSource = GetComponent<AudioSource>();
			if(null != audioSource)
			{
				audioSource.pitch = UnityEngine.Random.Range(this.minPitch, this.maxPitch);
			}
		}
	}
}
