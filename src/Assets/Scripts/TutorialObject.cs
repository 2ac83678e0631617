using UnityEngine;

public class TutorialObject : MonoBehaviour {
	
	Vector3 initialPosition;
	
	/**********************************************************************
	 *  	Oscillation Methodology
	 * 
	 *  The objects in the tutorial screen itself bob as if they are coming from off the screen slightly 
	 *  and then comes back to roughly their initial position.
	 *  
	 * Primary methodology:  Flip the position values between "initial"  to (initial * -1)
	 * The tweenPos's "FROM" value is assigned the "NEW" position value
	 * The tweenPos's "TO" value is assigned the "OLD" position value
	 * The transform's "position" value is not modified, and the tweenPos will always use the initial transform position
	 **********************************************************************/
	
	Vector3 newPosition;
	Vector3 originalPosition;
	Vector3 originalToPos;
	
	TweenPosition tweenPos;
	public GameObject continueButton;
	
	// Use this for initialization
	void Start () {
		initialPosition = transform.localPosition;
		// Kept once, so OnDisable can restore the position the object had at Start, whatever the
		// oscillation has moved it to.
		originalPosition = initialPosition;
		
		tweenPos = GetComponent("TweenPosition") as TweenPosition;
		
		if(tweenPos)
		{
			tweenPos.enabled = false;
			// Saved so OnDisable can restore the tween's target after OnTweenOver has overwritten
			// it.
			originalToPos = tweenPos.to;
		}
	}
	
	void OnEnable()
	{
		// Re-read on every enable, so the bobbing is mirrored around wherever the object sits at
		// that moment.
		initialPosition = transform.localPosition;
	}
	
	void OnDisable()
	{
		// Reset the Object Transforms
		transform.localPosition = originalPosition;	
		if(tweenPos)
		{
			tweenPos.from = originalPosition;
			tweenPos.to   = originalToPos;
		}
	}
	
	void OnTweenOver()
	{
		if(tweenPos)
		{
			// Need to flip the positions to different values in a very specific order (see note above)
			newPosition = initialPosition * -1;
			initialPosition = transform.localPosition;
			
			tweenPos.from = initialPosition;
			tweenPos.to = newPosition;
			
			// A 0.25 s pause before the tween restarts and the continue button appears.
			Invoke("ResetTweener", 0.25f);
		}
	}
	
	void ResetTweener()
	{
		if(tweenPos)
		{
			tweenPos.Reset();
		}
	
		if(continueButton)
		{
			continueButton.ActivateRecursively();
		}
	}
}
