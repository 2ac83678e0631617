/*
 * Weapon model helper that exposes one transform, used as an effect point.
 */
using UnityEngine;


public class ModelHelper_Weapon : ModelHelper
{
	public Transform effectTranny;
}
