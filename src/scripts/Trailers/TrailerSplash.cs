/*
 * Shows a sequence of GameStartPanel objects one at a time. Start activates the first and loads
 * its displayTime, Update counts that time down, and onSkip hides the current panel, moves the
 * index on and shows the next. An empty array disables the component.
 */
using UnityEngine;

public class TrailerSplash : MonoBehaviour {
    public GameStartPanel[] displayOrder;
    private float currentDisplayDuration;
    private int currentDisplay = 0;

	// Use this for initialization
	void Start () {
        if( currentDisplay < displayOrder.Length )
        {
            if( null != displayOrder[currentDisplay] )
            {
                if( !displayOrder[currentDisplay].gameObject.active )
                {
                    displayOrder[currentDisplay].gameObject.ActivateRecursively();
                }
                currentDisplayDuration = displayOrder[currentDisplay].displayTime;
            }
        }
        else
        {
            this.enabled = false;
        }
	}
	
	// Update is called once per frame
	void Update () {
        float deltaTime = Time.deltaTime;
        currentDisplayDuration -= deltaTime;

        if( currentDisplayDuration <= 0.0f )
        {
            onSkip();
        }
	}

    void onSkip()
    {
        if( currentDisplay >= displayOrder.Length )
            return;

        if( null != displayOrder[currentDisplay] )
            displayOrder[currentDisplay].gameObject.DeactivateRecursively();

        currentDisplay++;
        if( currentDisplay < displayOrder.Length )
        {
            // A null entry leaves the countdown at or below zero, so the next Update skips past it
            // at once; after the last entry, onSkip returns early every frame.
            if( null != displayOrder[currentDisplay] )
            {
                displayOrder[currentDisplay].gameObject.ActivateRecursively();
                currentDisplayDuration = displayOrder[currentDisplay].displayTime;
            }
        }
    }
}
