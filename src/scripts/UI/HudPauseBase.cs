/*
 * Fades the pause background's UISprite. Start makes it fully transparent, and the Enable and
 * Disable messages set its alpha to 1 or 0 while keeping its RGB color; before Start has found the
 * sprite, both do nothing.
 */
using UnityEngine;

public class HudPauseBase : MonoBehaviour {
    private UISprite sprite;

	// Use this for initialization
	void Start () {
        sprite = GetComponent<UISprite>();
        if( sprite != null )
        {
            Color c = sprite.color;
            c.a = 0.0f;
            sprite.color = c;
        }
        
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void Enable()
    {
        if( sprite != null )
        {
            Color c = sprite.color;
            c.a = 1.0f;
            sprite.color = c;
        }
    }

    void Disable()
    {
        if( sprite != null )
        {
            Color c = sprite.color;
            c.a = 0.0f;
            sprite.color = c;
        }
    }
}
