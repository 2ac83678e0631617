/*
 * Fades a thumbnail's NGUI widgets together and sets its bonus text, using the child UILabel and
 * UIWidgets found in Start.
 */
using UnityEngine;

[System.Serializable]
public class BonusThumb : MonoBehaviour {
    private UILabel bonusLabel;
    private UIWidget[] thumbWidgets;
    private float _thumbAlpha = 0.0f;
    public float thumbAlpha { get { return _thumbAlpha; } }

	// Use this for initialization
	void Start () {
        bonusLabel = GetComponentInChildren<UILabel>();
        thumbWidgets = GetComponentsInChildren<UIWidget>();
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void SetThumbAlpha( float alpha )
    {
        // Before Start has cached the widgets, calls return without storing the alpha.
        if( null == thumbWidgets )
            return;

        _thumbAlpha = alpha;
        for( int i = 0; i < thumbWidgets.Length; ++i )
        {
            Color c = thumbWidgets[i].color;
            c.a = alpha;
            thumbWidgets[i].color = c;
        }
    }

    public void SetBonusLabel( string bonusText )
    {
        // Looks the label up on demand, so the text can be set even before Start runs.
        if( null == bonusLabel )
            bonusLabel = GetComponentInChildren<UILabel>();

        if( null == bonusLabel )
            return;

        bonusLabel.text = bonusText;
    }
}
