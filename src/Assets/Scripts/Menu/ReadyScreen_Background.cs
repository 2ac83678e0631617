/*
 * Shows a background camera scene and player model behind the ready screen. It starts hidden,
 * turns on when the ready screen opens or a level starts, and turns off when the ready screen
 * closes. Each time it turns on, it picks one of the two suit models from the material index on
 * the Railrider singleton.
 */
using UnityEngine;

public class ReadyScreen_Background : MonoBehaviour {
	#region FIELDS
	
	private Railrider rr;
	
	public Camera readyScreenBackground_Camera;
	
	public SkinnedMeshRenderer regularPlayerModel;
	public SkinnedMeshRenderer heavyPlayerModel;

	#endregion

	public void SubscribeToEvents()
	{
		Debug.Log("ReadyScreen_Background::SubscribeToEvents()");
		ReadyScreen.Event_ReadyScreenEnabled += EventResponse_ReadyScreenEnabled;
		ReadyScreen.Event_ReadyScreenDisabled += EventResponse_ReadyScreenDisabled;
		Railrider.onStartLevelEvent += onStartLevelEvent;
	}

	/// <summary>
	/// Subscribing here rather than in OnEnable keeps the handlers attached while the object is
	/// inactive, since it deactivates itself right after; OnDestroy removes them.
	/// </summary>
	void Awake()
	{
		SubscribeToEvents();
		
		ActivateObject(this.gameObject, false);
		
		rr = Railrider.Instance;
		if (rr){
			// Gives the Railrider singleton a reference to this component; skipped when no
			// instance exists.
			rr.readyScreenBackground = this;
		}
	}
	
	void OnDestroy()
	{
		ReadyScreen.Event_ReadyScreenEnabled -= EventResponse_ReadyScreenEnabled;
		ReadyScreen.Event_ReadyScreenDisabled -= EventResponse_ReadyScreenDisabled;	
		Railrider.onStartLevelEvent -= onStartLevelEvent;
	}
	
	// Use this for initialization
	void Start () {
	}
	
	private void onStartLevelEvent()
	{
		ActivateObject(this.gameObject, true);
		DisableUnusedSuit();
	}
	
	// Update is called once per frame
	void Update () {
	}

	protected void OnEnable()
	{
	}

	protected void EventResponse_ReadyScreenEnabled()
	{
		if (!this.gameObject.active){
			ActivateObject(this.gameObject, true);
			DisableUnusedSuit();
		}
	}

	protected void EventResponse_ReadyScreenDisabled()
	{
		if (this.gameObject.active){
			ActivateObject(this.gameObject, false);
		}
	}

	protected void ActivateObject(GameObject _obj, bool _shouldActivate)
	{
		if (_obj) { _obj.SetActiveRecursively(_shouldActivate); }
	}
	
	// Show a different suit based on the heavy mode
	public void DisableUnusedSuit()
	{
		if (rr) {
			// Example: materialIndex 7 gives 7 + 13 = 20, so the heavy model shows and the regular
			// one hides; any other index does the reverse. Without rr or rr.modComp neither model
			// changes.
			int materialIndexOffset = 13;
			int maxMaterialIndex = 20;
			if (rr.modComp) {
				int modCompMaterialIndex = rr.modComp.materialIndex + materialIndexOffset;
				if (modCompMaterialIndex == maxMaterialIndex) {
					if (regularPlayerModel) { ActivateObject(regularPlayerModel.gameObject, false); }
					if (heavyPlayerModel) { ActivateObject(heavyPlayerModel.gameObject, true); }
				} else {
					if (heavyPlayerModel) { ActivateObject(heavyPlayerModel.gameObject, false); }
					if (regularPlayerModel) { ActivateObject(regularPlayerModel.gameObject, true); }
				}	
			}
		}
	}
}
