using UnityEngine;

public class GameStartPanel : MonoBehaviour
{
	public float displayTime;
	
    void Awake()
	{
	}
	
	// Use this for initialization
	void Start()
	{ 
    }

	/// <summary>
	/// Restarts each direct child's default animation and this object's audio on every enable;
	/// deeper descendants are not touched.
	/// </summary>
	void OnEnable()
	{
		// play all child's animations from the beginning
		for( int i=0 ; i<transform.childCount ; i++ )
		{
			Animation a = transform.GetChild(i).animation;
			if( a )
			{
				a.Play();
			}
		}
		
		if( audio )
		{
			audio.Play();		
		}
	}
	
	// Update is called once per frame
	void Update()
	{
    }
}
