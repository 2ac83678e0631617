/*
 * Pages through a how-to-play tutorial. OnEnable returns to the first page. Each press of the
 * continue button moves to the next page, updates the "n / total" label and the description text,
 * and shifts the two UIButtonTween targets along the tutorialShowcases array. Reaching totalPages
 * ends the tutorial; on the first run this is recorded in FastPlayerPrefs, and the level starts if
 * senderObj is the play button.
 */
using UnityEngine;

[AddComponentMenu("! Rail Rider/UI/HowToPlay Screen")]
public class HowToPlayScreen : MonoBehaviour {
    public GameObject continueButton;
    private UIButtonTween nextTween;
    private UIButtonTween prevTween;
    public UILabel pageLabel;
    public UILabel descriptionLabel;
    public string[] instructions;
    private int currentPage = 0;
    public int totalPages = 4;
    public GameObject[] tutorialShowcases;
    
    private GameObject _senderObj;
    public GameObject senderObj { get { return _senderObj; } set { _senderObj = value; } }

    // Use this for initialization
	void Start () {
        Debug.Log( instructions[0] );

	    if( continueButton )
        {
            // Start runs once per component, so the click handler is added only once even though
            // OnEnable runs again on every enable.
            UIEventListener.Get( continueButton ).onClick += Continue;
        }
	}

    void OnEnable()
    {
        currentPage = 0;

        if( continueButton )
        {
            // The first UIButtonTween on the button is used as the next-page tween and the second
            // as the previous-page tween, so their component order matters.
            UIButtonTween[] tweens = continueButton.GetComponents<UIButtonTween>();
            if( tweens.Length >= 2 )
            {
                nextTween = tweens[0];
                prevTween = tweens[1];

                if( tutorialShowcases.Length > 0 )
                {
                    prevTween.tweenTarget = tutorialShowcases[0];
                    nextTween.tweenTarget = tutorialShowcases[1];
                }
            }
        }

        if( pageLabel )
        {
            pageLabel.text = ( currentPage + 1 ).ToString( "N0" ) + " / " + totalPages.ToString( "N0" );
        }

        if( descriptionLabel )
        {
            descriptionLabel.text = instructions.Length > currentPage && currentPage >= 0 ? instructions[currentPage] : string.Empty;
        }
    }

    void Continue( GameObject sender )
    {
        var rr = Railrider.Instance;
        if( null != rr && null != rr.hudComp )
            rr.hudComp.SpawnSoundOnMenuSelect();

        currentPage++;

        // With totalPages set to 4, the fourth press moves currentPage from 3 to 4 and ends the
        // tutorial.
        if( currentPage == totalPages )
            OnFinishTutorial();

        if( nextTween && prevTween && currentPage < totalPages - 1 )
        {
            // Each step shifts the pair along the showcases. With A, B, C and D, OnEnable sets
            // prev to A and next to B, the first press gives prev B and next C, and the second
            // gives prev C and next D.
            prevTween.tweenTarget = tutorialShowcases.Length > currentPage ? nextTween.tweenTarget : null;

            if( currentPage == totalPages - 1 )
                nextTween.tweenTarget = tutorialShowcases[currentPage - 1];
            else
                nextTween.tweenTarget = tutorialShowcases.Length > currentPage ? tutorialShowcases[currentPage + 1] : null;
        }
        else if( nextTween && prevTween )
        {
            // From the last page onward, both targets are cleared.
            nextTween.tweenTarget = null;
            prevTween.tweenTarget = null;
        }
        
        if( pageLabel )
        {
            pageLabel.text = ( currentPage + 1 ).ToString( "N0" ) + " / " + totalPages.ToString( "N0" );
        }

        if( descriptionLabel )
        {
            descriptionLabel.text = instructions.Length > currentPage && currentPage >= 0 ? instructions[currentPage] : string.Empty;
        }

        if( continueButton )
        {
            continueButton.DeactivateRecursively();
        }
    }

    void OnFinishTutorial()
    {
        gameObject.DeactivateRecursively();
        nextTween.tweenTarget = null;
        prevTween.tweenTarget = null;

        var rr = Railrider.Instance;
        if( rr.camComp.bFirstHowToPlay )
        {
            rr.camComp.bFirstHowToPlay = false;
            // The flag is cleared on the camera component and stored as 1 in FastPlayerPrefs under
            // the same key.
            FastPlayerPrefs.SetInt( "bFirstHowToPlay", 1 );

            // Start Game because this is the first time the howtoplay screen has shown up
            if( _senderObj && string.Compare( _senderObj.name, "PlayButton") == 0 )
            {
                rr.isPaused = false;
                rr.hudComp.OnLevelStarted();
            }
        }
    }
}
