/*
 * Makes sure the Railrider singleton exists and initializes it once: Awake loads startup if it is
 * missing, then Start and every Update retry until the instance appears.
 */
using UnityEngine;

public class RailriderInitializer : MonoBehaviour
{
	private bool _wasInitialized;
	
	private void Awake()
	{
		var r = Railrider.Instance;
		
		if (null == r)
		{
			Railrider.LoadStartup();
		}
	}
	
	private void Start()
	{
		TryInitialize();
	}
	
	private void Update()
	{
		TryInitialize();
	}
	
	private void TryInitialize()
	{
		if (_wasInitialized) { return; }
		
		var r = Railrider.Instance;
		
		if (null == r) { return; }
		
		_wasInitialized = true;
		
		r.Initialize();
	}
}
