/*
 * Holds a list of pooled transforms together with an integer cursor.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PrefabPool
{
	public int							iterator;
	public List<Transform>				pool;
	
	public PrefabPool()
	{
		iterator 				= 0;
		pool					= new List<Transform>();
	}
}
