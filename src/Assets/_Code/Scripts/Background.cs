using UnityEngine;

/// <summary>
/// Holds the no and yes references; Start and Update are empty.
/// </summary>
public class Background : MonoBehaviour {
	
	public GameObject no;
	public GameObject yes;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
