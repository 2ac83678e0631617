/*
 * When a level starts without the Railrider singleton, stores that level as nextLevel, keeps this
 * object alive and loads the startup scene.
 */
using UnityEngine;

public class RailriderLevelProperties : RailriderBase
{
	protected string _nextLevel;
	
	public string nextLevel
	{
		get { return _nextLevel; }
		set { _nextLevel = value; }
	}
	
	public override void Start()
	{
		base.Start();
		
		var r = Railrider.Instance;

		if (!r)
		{
			_nextLevel = Application.loadedLevelName;
			
			DontDestroyOnLoad(gameObject);
			
			Application.LoadLevel("startup");
		}
	}
}
