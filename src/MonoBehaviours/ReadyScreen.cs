using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

#if UNITY_ANDROID && !UNITY_EDITOR
#elif UNITY_WII && !UNITY_EDITOR || UNITY_PSM && !UNITY_EDITOR
#elif UNITY_IPHONE || UNITY_EDITOR
    using System.Linq;
#elif UNITY_STANDALONE || UNITY_WEBPLAYER
    using System.Linq;
#else
    using System.Linq;
#endif

public class ReadyScreen : InteractivePanel_BaseShareButton
{	
    [System.Serializable]
    public class MissionInfo
    {
        public string           ParentTitle;
        public GameObject       ParentObject;
        public UILabel          descriptionLabel;
        public UILabel          rewardAmountLabel;
        public UILabel          statusLabel;
        public UISprite         sprite;   
        public string           spriteDirectoryAppend;	
    }

    [System.Serializable]
    public class ScoreInfo
    {
        public string           ParentTitle;
        public GameObject       ParentObject;
        public UILabel          numberLabel;
        public UILabel          nameLabel;
        public UILabel          scoreLabel;
    }

    public enum ScoreType
    {
        DAILY,		
	    WEEKLY,
	    ALLTIME
    }
	
    public static event System.Action Event_ReadyScreenEnabled;
    public static event System.Action Event_ReadyScreenDisabled;

    private Railrider               rr;
    private bool                    childrenAreDisplaying;
    
    public UICamera                 NGUICamera;

    public UIImageButton            goButton;
    public UIImageButton            quitButton;
    public UIImageButton            openUpgrades;
    public UILabel                  readyTitleLabel;
    public UISlicedSprite           greyAlphaBackgroundSprite;	
    
    // <<-------------- STATUS UI ------------------>>
    // -- For each status UI object, fill the _FullBars with objects that on when the player has it     --	
    // -- and _EmptyBars with the same number of elements as _FullBars, turning those on when the player -- 
    // -- does not have that part of the status
    public GameObject               HealthUI;		
    public GameObject               ArmorUI;		
    public GameObject               ScoreUI;
    public GameObject               FriendScoreUI;
    public GameObject               OverallScoreUI;
    public GameObject               NoScoreUI;
    public GameObject               WaitingScoreUI;
    public GameObject               WaitingOverallScoreUI;
    public GameObject               MissionScoresBackground;
    public GameObject				MissionStatusUI;
    public GameObject               NoMissionUI;
    public GameObject               SuitSelectionUI;
    public GameObject               StatusUI;
    
    public GameObject               lable;

    public GameObject[]             HealthBars_Full;    
    public GameObject[]             HealthBars_Empty;
    public GameObject[]             ArmorBars_Full;
    public GameObject[]             ArmorBars_Empty;

    private Color[]                 Health_StartingColors;    
    private Color[]                 Armor_StartingColors;  

    // <<-------------- SUIT UI -------------------->>            
    private int                                 currentSuitSelection;
    private int                                 maxSuitSelection;
    public UISprite                             suitSprite;
    public UILabel                              abilityDescriptionLabel;
    public UILabel                              suitTitleLabel;
    public Transform                            Model_Placement_Transform;
    public GameObject[]                         suitSelectionButtons;

    // <<-------------- STATUS UI -------------->>
    public MissionInfo[]	                    MissionInfos;        
    private int                                 currentMissionToDisplayTo;
    private int                                 lastAssignedMissionID;
    private bool                                useTestID;
    private int                                 missionTesterID;

    // <<-------------- SCORE UI -------------->>    
    public ScoreInfo[]                          Friend_ScoreInfos;
    public ScoreInfo[]                          Regular_ScoreInfos;
    public ScoreInfo[]                          Local_ScoreInfo;
    public Color                                localPlayerScoreColor;
    public Color                                defaultScoreColor;
    private int                                 scoreIndex;
    public int                                  minSuitCountForArrowSelection;
    
    // <<-------------- SCORE TYPE UI ----------->>
    public ScoreType                            currentScoreType;
    public Color                                defaultScoreTypeColor;
    public Color                                selectedScoreTypeColor;
    public UILabel[]                            Score_Title_Labels;
    public UISlicedSprite[]                     Score_Title_Backgrounds;
    public Color                                defaultTabColor;
    public Color                                selectedTabColor;

    //<<------------------------ MULTIPLAYER PLAYER INTERFACE ------------------------->>
    private bool                                localPlayerOnList;
    //<<------------------------ MULTIPLAYER PLAYER INTERFACE ------------------------->>

    // <<-------------MISC --------------------->>    
    private bool								_wereScoresRetrieved;
    // <<-------------MISC --------------------->>    

    #region //<<-------------- INITIALIZE / GET / SET --------------->>    
    protected override void Awake()
    {
        base.Awake();

        missionTesterID = -1;
        useTestID = false;
        _wereScoresRetrieved = false;
        ScoreTracker.onScoreTrackerRetrieveScoresCompleteEvent += onScoreTrackerRetrieveScoresCompleteEvent;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        ScoreTracker.onScoreTrackerRetrieveScoresCompleteEvent -= onScoreTrackerRetrieveScoresCompleteEvent;
    }

    private void onScoreTrackerRetrieveScoresCompleteEvent( )
    {
        if( IsThisScreenActive() )
        {
            // THIS EVENT IS A COROUTINE CALLED BY THE SERVER, BUT IF WE ARE DEAD OR ON THE START MENU, AND THIS IS A FRESH SCORE RETRIEVE,
            // THIS FUNCTION JUST BLINDLY RETRIEVES THE INTERFACE EVEN THOUGH THEY ARE NOT DISPLAYING!!!
            // SO IS A HACK TO CHECK IF THE READY SCREEN IS DISPLAYED AND RAILRIDERS IS STILL IN READY MODE

            if ((rr && rr.isInReadyMode && !rr.isInShop && !rr.isInMenu && !rr.isLoadingLevel)) // HACK
            {
                _wereScoresRetrieved = true;

                if (ScoreUI != null)
                {
                    NGUITools.SetActive(ScoreUI, true);
                    Debug.Log("ReadyScreen::onScoreTrackerRetrieveScoresCompleteEvent() - event enabling the scoreUI");
                }

                if (WaitingScoreUI && WaitingScoreUI.active)
                    NGUITools.SetActive(WaitingScoreUI, false);

                if (WaitingOverallScoreUI && WaitingOverallScoreUI.active)
                    NGUITools.SetActive(WaitingOverallScoreUI, false);

                if (NoScoreUI && NoScoreUI.active)
                    NGUITools.SetActive(NoScoreUI, false);

                UpdateScores();
            }
            else
            {
                _wereScoresRetrieved = false;
            }
        }
        else
        {
            _wereScoresRetrieved = false;
        }
    }

    protected override void TryAutoActivate()
    {
        // make sure we're back in action
        this.gameObject.active = true;
    }

    protected override void TryAutoDeactivate()
    {
        // make sure everything's off	
        base.TryAutoDeactivate();

        SetReadyPanelToDisplay(false);
    }

    public override bool IsThisScreenActive()
    {
        return this.gameObject.active && childrenAreDisplaying;
    }

    protected override void Start()
    {
        base.Start();

        rr = Railrider.Instance;
        SetReadyPanelToDisplay(false);

        StoreStartingColors(ref Health_StartingColors, ref HealthBars_Full);
        StoreStartingColors(ref Armor_StartingColors, ref ArmorBars_Full);
        
        //<<-------------------- SUIT SELECTION -------------------->>
        currentSuitSelection = 13 + rr.modComp.materialIndex;
        maxSuitSelection = 21;

        //<<-------------------- SCORE TITLE SELECTION -------------------->>
        ClearScoreTitles(ref Score_Title_Labels, ref Score_Title_Backgrounds);
        ActivateScoreTitleColor(ref Score_Title_Labels, ref Score_Title_Backgrounds, (int)currentScoreType);
    }

    // For each status UI object, fill the _FullBars with objects that on when the player has it     	
    // and _EmptyBars with the same number of elements as _FullBars, turning those on when the player         
    // does not have that part of the status
    private void StoreStartingColors(ref Color[] _colors, ref GameObject[] _bars)
    {
        if (_bars == null)
        {
            Debug.Log("ReadyScreen::StoreStartingColors() - Error storing color, something is null or out of bounds");
            return;
        }

        if (_bars.Length < 1)
        {
            Debug.Log("ReadyScreen::StoreStartingColors() - Error storing color, something is null or out of bounds");
            return;
        }

        _colors = new Color[ _bars.Length ];
        for (int i = 0; i < _bars.Length; i++)
        {
            if (null != _bars[i])
            {
                if ( null != _bars[i].GetComponent<UISprite>() )
                    _colors[i] = _bars[i].GetComponent<UISprite>().color;
            }
        }
    }
    #endregion

    void Update()
    {
        CheckShouldActivate();
        Update3DSuitDisplay();


        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            useTestID = !useTestID;
            UpdateMissionStatus();
        }

        if (Input.GetKeyDown(KeyCode.RightArrow) && useTestID && rr.isInReadyMode)
        {
            missionTesterID++;
            if (missionTesterID >= rr.charComp.missionManager.pool.missionPool.Length)
                missionTesterID = 0;

            UpdateMissionStatus();
        }
    }

    void LateUpdate()
    {
        // THIS IS A HACK THAT I WOULD REALLY LIKE TO FIGURE OUT A BETTER WAY TO HANDLE!
        // BUT I JUST DON'T UNDERSTAND THE FUNCTION onScoreTrackerRetrieveScoresCompleteEvent
        // SOMETIMES THE READY PANEL WILL BE ON LONGER THAN DESIRED, so I check it here and
        // maybe there is a upper bound on how long I should check
        if( IsThisScreenActive() && !_wereScoresRetrieved && ScoreTracker.instance != null && ScoreTracker.instance.areScoresRetrieved )
        {
            onScoreTrackerRetrieveScoresCompleteEvent();
        }
    }

    #region //<<-------------- EVENTS CALLED IN INSPECTOR --------------->>    

    public void ReadyHit()
    {
        rr.ReadyScreenSaysGo();
        CheckShouldActivate();
        NGUITools.SetActive(lable, false);
        FastPlayerPrefs.SetBool("dierczhiyin", false);
        Debug.Log("wanglanwanglan");

    }

    private void BackToMenuHit()
    {
        rr.ReadyScreenSaysExitToMenu();	
    }

    private void ReadyScreenUpgradesHit()
    {
        if (rr.hudComp)
        {	
            FlurryBinding.logEvent ( "Tapped Upgrades via Ready Screen", false );
            rr.hudComp.OpenShop();
        }	
    }

    #region //<<------------------- SUIT SELECTION ------------------->>
    private void PreviousSuitButtonHit()
    {
        currentSuitSelection--;
        if (currentSuitSelection < 13)
            currentSuitSelection = maxSuitSelection;

        if (!IsValidSuit(currentSuitSelection))
        {
            PreviousSuitButtonHit();
            return;
        }

        //<<---- PLUGINS ----->> 
        var swagData = new Dictionary<string, string>();
        swagData.Add("Suit Number", currentSuitSelection.ToString("F0"));
        FlurryBinding.logEventWithParameters( "Tapped Suit Previous via Ready Screen", swagData, false );
        //<<---- PLUGINS ----->>

        if (null != rr && null != rr.hudComp)
            rr.hudComp.SpawnSoundOnMenuSelect();
        
        UpdateSuitDisplay();
    }

    private void NextSuitButtonHit()
    {
        currentSuitSelection++;
        if (currentSuitSelection > maxSuitSelection)
            currentSuitSelection = 13;

        if (!IsValidSuit(currentSuitSelection))
        {
            NextSuitButtonHit();
            return;
        }

        //<<---- PLUGINS ----->> 
        var swagData = new Dictionary<string, string>();
        swagData.Add("Suit Number", currentSuitSelection.ToString("F0"));
        FlurryBinding.logEventWithParameters( "Tapped Suit Next via Ready Screen", swagData, false );
        //<<---- PLUGINS ----->>

        if (null != rr && null != rr.hudComp)
            rr.hudComp.SpawnSoundOnMenuSelect();
        
        UpdateSuitDisplay();
    }
    #endregion

    #region //<<------------------- SCORE SELECTION ------------------->>
    private void DailyHit()
    {
        FlurryBinding.logEvent ( "Tapped Today via Ready Screen", false );

        if (null != rr && null != rr.hudComp)
            rr.hudComp.SpawnSoundOnMenuSelect();
        
        currentScoreType = ScoreType.DAILY;

        ClearScoreTitles(ref Score_Title_Labels, ref Score_Title_Backgrounds);
        ActivateScoreTitleColor(ref Score_Title_Labels, ref Score_Title_Backgrounds, (int)currentScoreType);

        UpdateScores();
    }

    private void WeeklyHit()
    {
        FlurryBinding.logEvent ( "Tapped This Week via Ready Screen", false );

        if (null != rr && null != rr.hudComp)
            rr.hudComp.SpawnSoundOnMenuSelect();
        
        currentScoreType = ScoreType.WEEKLY;

        ClearScoreTitles(ref Score_Title_Labels, ref Score_Title_Backgrounds);
        ActivateScoreTitleColor(ref Score_Title_Labels, ref Score_Title_Backgrounds, (int)currentScoreType);

        UpdateScores();
    }

    private void AllTimeHit()
    {
        FlurryBinding.logEvent ( "Tapped All Time via Ready Screen", false );

        if (null != rr && null != rr.hudComp)
            rr.hudComp.SpawnSoundOnMenuSelect();
        
        currentScoreType = ScoreType.ALLTIME;

        ClearScoreTitles(ref Score_Title_Labels, ref Score_Title_Backgrounds);
        ActivateScoreTitleColor(ref Score_Title_Labels, ref Score_Title_Backgrounds, (int)currentScoreType);

        UpdateScores();
    }

    private void ClearScoreTitles(ref UILabel[] _labels, ref UISlicedSprite[] _bgSprites)
    {
        if (_labels == null || _bgSprites == null)
        {
            Debug.Log("ReadyScreen::ClearScoreTitles() - Error clearing label colors.  Something must"
                    + " be null");
            return;
        }

        foreach(UILabel label in _labels)    
            label.color = defaultScoreTypeColor;

        foreach(UISlicedSprite bg in _bgSprites)
            bg.color = defaultTabColor;
    }
    
    private void ActivateScoreTitleColor(ref UILabel[] _labels, ref UISlicedSprite[] _bgSprites, int _labelIndex)
    {
        if (_labels == null || _labelIndex >= _labels.Length || null == _labels[_labelIndex] || _bgSprites == null )
        {
            Debug.Log("ReadyScreen::DailyHit() - Error setting label color, something is null or out"
                    + " of range");
            return;
        }

        _labels[ _labelIndex ].color = selectedScoreTypeColor;
        _bgSprites[ _labelIndex ].color = selectedTabColor;
    }
    #endregion
    #endregion


    private bool IsValidSuit(int _selectionToCheck)
    {
        if (_selectionToCheck >= 13 && _selectionToCheck <= maxSuitSelection)
        {
            var theUnlock = rr.charComp.unlockManager.unlocks[_selectionToCheck];
            bool isBasic = (_selectionToCheck == 13);
            bool isUnlocked = theUnlock.isUnlocked;
            bool isMultiStageStageOne = (theUnlock.GetUnlockType() == UNLOCKTYPE.MULTISTAGE) && ((MultiStageUnlock)theUnlock).currentStage > 0;

            if (isBasic || isUnlocked || isMultiStageStageOne)
                return true;
        }
        return false;
    }

    private void CheckShouldActivate()
    {
        if( !rr )
            return;

        // ACTIVATE OR DEACTIVATE OUR PANELS
        if( childrenAreDisplaying )
        {
            // DEACTIVATE THE LAYOUT PANELS
            if( rr.isInShop || rr.isInMenu || !rr.isInReadyMode )
            {
                if( Event_ReadyScreenDisabled != null )
                    Event_ReadyScreenDisabled();

                SetReadyPanelToDisplay( false );
            }
        }
        else
        {
            // ACTIVATE THE LAYOUT PANELS
            if( rr.isInReadyMode && !rr.isInShop && !rr.isInMenu && !rr.isLoadingLevel )
            {
                if( Event_ReadyScreenEnabled != null )
                    Event_ReadyScreenEnabled();
                SetReadyPanelToDisplay( true );
            }
        }
    }

    private void SetReadyPanelToDisplay( bool _shouldDisplay )
    {
        childrenAreDisplaying = _shouldDisplay;
        
        if( _shouldDisplay )
        {
            int suitIndex = (13 + rr.modComp.materialIndex); // SET THE SUIT INDEX
            if( suitIndex != currentSuitSelection )
                currentSuitSelection = suitIndex;

            foreach( Transform child in this.transform )
            {   
                UIAnchor anchor = child.GetComponent<UIAnchor>();
                if( anchor && !child.gameObject.active )
                {
                    child.gameObject.active = true;
                }
            }
        }

        if( goButton )
            NGUITools.SetActive(goButton.gameObject, _shouldDisplay);

        if( quitButton )
            NGUITools.SetActive(quitButton.gameObject, _shouldDisplay);

        if( readyTitleLabel )
            NGUITools.SetActive(readyTitleLabel.gameObject, _shouldDisplay);

        if( greyAlphaBackgroundSprite )
            NGUITools.SetActive(greyAlphaBackgroundSprite.gameObject, _shouldDisplay);

        if( openUpgrades )
            NGUITools.SetActive(openUpgrades.gameObject, _shouldDisplay);

        if( StatusUI )
        {   
            NGUITools.SetActive(StatusUI, _shouldDisplay);

            if( _shouldDisplay )
            {
                UpdateHealthArmorBars(HealthBars_Full, HealthBars_Empty, AbilityType.Health, Health_StartingColors); 
                UpdateHealthArmorBars(ArmorBars_Full, ArmorBars_Empty, AbilityType.Armor, Armor_StartingColors);     
            }
        }

        if( NoScoreUI )
            NGUITools.SetActive(NoScoreUI, false);

        if( WaitingScoreUI )
            NGUITools.SetActive(WaitingScoreUI, false);

        if( WaitingOverallScoreUI )
            NGUITools.SetActive(WaitingOverallScoreUI, false);

        if( ScoreUI )
        {
            NGUITools.SetActive(ScoreUI, _shouldDisplay);

            if( _shouldDisplay )
            {
                UpdateScores();
            }
        }

        if( NoMissionUI )
            NGUITools.SetActive(NoMissionUI, _shouldDisplay); 

        if( MissionStatusUI )
        {	
            NGUITools.SetActive(MissionStatusUI, _shouldDisplay);
            if( _shouldDisplay )
            {
                UpdateMissionStatus(); 
            }
        }  

        if( SuitSelectionUI )
        {
            NGUITools.SetActive(SuitSelectionUI, _shouldDisplay);
            
            if( _shouldDisplay )
            {
                UpdateSuitDisplay(); 
            }
        }

        if( MissionScoresBackground )
            NGUITools.SetActive(MissionScoresBackground, _shouldDisplay);

        if( shareButton )
            NGUITools.SetActive(shareButton, _shouldDisplay);
    }
    
    #region //<<------------------- STATUS --------------------->>    
    private void UpdateHealthArmorBars(GameObject[] _fullBars, GameObject[] _emptyBars, AbilityType _abilityType, Color[] _startingColors)
    {
        // RESET THE BARS
        foreach( GameObject bar in _fullBars )
        {
            UISprite barSprite = bar.GetComponent<UISprite>();
            if( barSprite )
            {
                 barSprite.color = Color.white;
                 bar.active = false;
            }
        }
        
        foreach( GameObject bar in _emptyBars )
        {
            UISprite barSprite = bar.GetComponent<UISprite>();
            if( barSprite )
                 barSprite.color = Color.white;
        }

        // ACTIVATE/SET THE BARS
        int totalAllowed = 0;
        int currentCapacity = 0;
        if( rr && rr.charComp && rr.charComp.abilityManager != null )
        {
            totalAllowed = rr.charComp.abilityManager.QueryAbilityMaxAmount(_abilityType);
            currentCapacity = rr.charComp.abilityManager.QueryAbilityAmount(_abilityType);
        }

        for(int i = 0; i < totalAllowed; i++)
        {
            SetBarColor(i, _fullBars, _startingColors);
            SetBarColor(i, _emptyBars, _startingColors);
        }

        for(int i = 0; i < currentCapacity; i++)
        {
            if( i < _fullBars.Length && _fullBars[i] )
                NGUITools.SetActive(_fullBars[i], true);
        }
    }

    private void SetBarColor(int _barIndex, GameObject[] _bars, Color[] _startingColors)
    {
        if ( _bars == null || _barIndex >= _bars.Length || null == _bars[_barIndex] 
            || _startingColors == null || _barIndex >= _startingColors.Length)
        {
            Debug.Log("ReadyScreen::SetBarColor() - Error setting bar color.  Something is null or"
                    + " out of bounds");
            return;
        }
        
        UISprite barSprite = _bars[_barIndex].GetComponent<UISprite>();    
        if( barSprite )
        {
            barSprite.color = _startingColors[_barIndex];
        }
    }
    #endregion

    #region //<<------------------- SUIT ----------------------->>    
    private void UpdateSuitDisplay()
    {
        if( rr && rr.charComp && rr.modComp && rr.charComp.unlockManager != null)
        {
            UnlockItem unlock = rr.charComp.unlockManager.unlocks[currentSuitSelection];

            suitSprite.spriteName = unlock.styleName;

            suitTitleLabel.text = unlock.sName;

            if( unlock.GetUnlockType() == UNLOCKTYPE.MULTISTAGE )
            {
                MultiStageUnlock multi = (MultiStageUnlock)unlock;

                int descriptionIndex = multi.currentStage-1; // basic suit's stage is 0 so we need to reduce it by one
         
                if( descriptionIndex >= 0 && descriptionIndex < multi.stageDescriptions.Length )
                    abilityDescriptionLabel.text = multi.stageDescriptions[descriptionIndex]; 
            }
            else
            {
                abilityDescriptionLabel.text = unlock.sDescription;
            }
              
            rr.modComp.ChangeMaterial(currentSuitSelection-13, false);
        }
 
        if(!HasMultipleSuitsUnlocked())
        {
            foreach(GameObject suitObject in suitSelectionButtons)
            {
                if (suitObject)
                    NGUITools.SetActive(suitObject, false);

            }
        }
    }

    // Checks to see how many suits are unlocked to determine whether or not to display suit UI 
    private bool HasMultipleSuitsUnlocked()
    {
        if( rr && rr.charComp && rr.modComp && rr.charComp.unlockManager != null)
        {
            int basicUnlockedSuits = 0;
            for(int i = 13; i < maxSuitSelection + 1; i++)
            {
                UnlockItem unlock = rr.charComp.unlockManager.unlocks[i];
                
                if (IsValidSuit(i))
                    basicUnlockedSuits++;
            }

            if (basicUnlockedSuits >= minSuitCountForArrowSelection)
                return true;
        }
        return false;
    }

    // These render textures should really be replaced with specific effects and particles instead of rendering
    // models to a texture
    private void Update3DSuitDisplay()
    {
        // Set the regular player's position to whatever transform we have spawned in the prefabs (SpawnPlayer) --------------->>>>
        if( rr && rr.isInReadyMode && childrenAreDisplaying && Model_Placement_Transform && NGUICamera)
        {
            Vector3 screenPoint = NGUICamera.camera.WorldToScreenPoint(Model_Placement_Transform.position);
            if( rr.readyScreenBackground && rr.readyScreenBackground.readyScreenBackground_Camera )
            {
                Camera bgCam = (Camera)rr.readyScreenBackground.readyScreenBackground_Camera; 
                Vector3 readyScreenPoint = bgCam.ScreenToWorldPoint(screenPoint);
                if( rr.readyScreenBackground.regularPlayerModel && rr.readyScreenBackground.regularPlayerModel.transform.parent)
                {
                    rr.readyScreenBackground.regularPlayerModel.transform.parent.position = readyScreenPoint;
                    rr.readyScreenBackground.regularPlayerModel.transform.parent.rotation = Model_Placement_Transform.localRotation;
                    rr.readyScreenBackground.regularPlayerModel.transform.parent.localScale = Model_Placement_Transform.localScale;
                }                    
                if( rr.readyScreenBackground.heavyPlayerModel && rr.readyScreenBackground.heavyPlayerModel.transform.parent)
                {
                    rr.readyScreenBackground.heavyPlayerModel.transform.parent.position = readyScreenPoint;
                    rr.readyScreenBackground.heavyPlayerModel.transform.parent.rotation = Model_Placement_Transform.localRotation;
                    rr.readyScreenBackground.heavyPlayerModel.transform.parent.localScale = Model_Placement_Transform.localScale;
                }
            }
        } 
    } 
    #endregion

    #region //<<------------------- MISSIONS-------------------->>    
    private void UpdateMissionStatus()
    {
        for(int i = 0; i < MissionInfos.Length; i++)
        {
            if( MissionInfos[i].ParentObject )
                NGUITools.SetActive(MissionInfos[i].ParentObject, false);
        }

        if( rr && rr.charComp && rr.charComp.missionManager != null)
        {	
            int missionCount = rr.charComp.missionManager.GetAssignedMissionCount();

            currentMissionToDisplayTo = 0;
            lastAssignedMissionID = 0;

            if( missionCount <= 0 ) // DISPLAY NOT MISSION
            {
                if( MissionStatusUI )
                    NGUITools.SetActive( MissionStatusUI, false );

                if( NoMissionUI )
                    NGUITools.SetActive( NoMissionUI, true );
            }
            else // DISPLAY MISSIONS
            {     
                if( NoMissionUI )
                    NGUITools.SetActive( NoMissionUI, false );
                
                if( missionCount > 0 )
                    ActivateMissionObject();

                if( missionCount > 1 )
                    ActivateMissionObject();

                if( missionCount > 2 )
                    ActivateMissionObject();
            }
        }
    }

    private void ActivateMissionObject()
    {
       
        // Okay some bad stuff is happeneing and I don't know where.  We're taking an assigned mission from a missions
        // list?!?  But that can actually happen legitimately every once in a while the player will have a mission ID 9,
        // 1, 3 or some sort of combination with a null somewhere in between!!! :(
        // Let's find out of bounds exception  issue!
        Mission mmm = null;
        for( int i = lastAssignedMissionID; i < rr.charComp.missionManager.assignedMissions.Length; i++ ) 
        {
            mmm = rr.charComp.missionManager.assignedMissions[ i ];
            if( mmm != null )
            {
                lastAssignedMissionID = i+1;
                break;
            }
        }

        if( useTestID && rr.isInReadyMode)
        {
            Debug.Log( "ReadyScreen::ActivateMissionObject() - using TestID" );
            mmm = rr.charComp.missionManager.pool.missionPool[missionTesterID];
        }

        if (mmm != null)
        {	
            if( currentMissionToDisplayTo < MissionInfos.Length)
            {
                MissionInfos[currentMissionToDisplayTo].descriptionLabel.text = mmm.sDescription;
                MissionInfos[currentMissionToDisplayTo].rewardAmountLabel.text = mmm.coinReward.ToString();

                if( mmm.completeValue <= 0 ) // dont want to read "7/0"
                {
                    Debug.Log("ReadyScreen::ActivateMissionObject() - completeValue <= 0, bailing out of mission display activation");
                    MissionInfos[currentMissionToDisplayTo].statusLabel.text = string.Format("");
                }
                else
                    MissionInfos[currentMissionToDisplayTo].statusLabel.text = string.Format("{0}/{1}", (int)mmm.currentValue, (int)mmm.completeValue);


                MissionInfos[currentMissionToDisplayTo].sprite.spriteName = mmm.styleName + MissionInfos[currentMissionToDisplayTo].spriteDirectoryAppend;
            
                if( MissionInfos[currentMissionToDisplayTo].ParentObject )
                    NGUITools.SetActive(MissionInfos[currentMissionToDisplayTo].ParentObject, true);

                currentMissionToDisplayTo++;
            }
        }
    }
    #endregion

    #region //<<------------------- SCORES ---------------------->>    
    private void UpdateScores()
    {
        for(int i = 0; i < Friend_ScoreInfos.Length; i++)
        {
            if( Friend_ScoreInfos[i].ParentObject )
                NGUITools.SetActive(Friend_ScoreInfos[i].ParentObject, false);
        }

        for(int i = 0; i < Regular_ScoreInfos.Length; i++)
        {
            if( Regular_ScoreInfos[i].ParentObject )
                NGUITools.SetActive(Regular_ScoreInfos[i].ParentObject, false);
        }

        if (WaitingScoreUI && WaitingScoreUI.active)
            NGUITools.SetActive(WaitingScoreUI, false);

        if (WaitingOverallScoreUI && WaitingOverallScoreUI.active)
            NGUITools.SetActive(WaitingOverallScoreUI, false);

        // DON'T HAVE ACCESS TO FRIENDS LIST, MAYBE WE AREN'T LOGGED IN
        if (ScoreTracker.instance == null)
        {
            if (null != rr)
                EnableNoScores (true, rr.isPlayerAuthenticatedViaGameCenter, false, false);

            return;
        }

        List< GameCenterScore > friendsList = null;
        List< GameCenterScore > regularList = null;
        switch(currentScoreType)
        {
            case ScoreType.DAILY:
            {
                friendsList = ScoreTracker.instance.leaderboards[GameCenterScoresType.FriendScore_Today];
                regularList = ScoreTracker.instance.leaderboards[GameCenterScoresType.OverallScore_Today];
                break;
            }	
            case ScoreType.WEEKLY:
            {
                friendsList = ScoreTracker.instance.leaderboards[GameCenterScoresType.FriendScore_Week];
                regularList = ScoreTracker.instance.leaderboards[GameCenterScoresType.OverallScore_Week]; 
                break;
            }	
            case ScoreType.ALLTIME:
            {
                friendsList = ScoreTracker.instance.leaderboards[GameCenterScoresType.FriendScore_AllTime];
                regularList = ScoreTracker.instance.leaderboards[GameCenterScoresType.OverallScore_AllTime];
                break;
            }
            default:
            break;
        }
        // DON'T HAVE ACCESS TO FRIENDS LIST, MAYBE WE AREN'T LOGGED IN	
        if ( regularList == null || regularList.Count <= 0 || friendsList == null || friendsList.Count <= 0)
        {
            if (null != rr)
                EnableNoScores (true, rr.isPlayerAuthenticatedViaGameCenter, friendsList != null && friendsList.Count > 0, regularList != null && regularList.Count > 0);
        }

        // FRIENDS SCORES ARE READY
        if ( friendsList != null && friendsList.Count > 0 )
        {
            scoreIndex = 0;

            //<<------------------------ MULTIPLAYER PLAYER INTERFACE ------------------------->>
            localPlayerOnList = false;
            //<<------------------------ MULTIPLAYER PLAYER INTERFACE ------------------------->>

            for(int i = 0; i < Friend_ScoreInfos.Length; i++)
            {
                ActivateWithValidInfo(Friend_ScoreInfos[i], friendsList, false);
            }

            //<<------------------------ MULTIPLAYER PLAYER INTERFACE ------------------------->>
            if( !localPlayerOnList )
            {
                int    outRank = 0;
                string outScore = "FriendScore";
                bool foundLocalPlayer = FindRankInLeaderboard(friendsList, GameCenterBinding.playerIdentifier(), out outRank, out outScore);
                
                if (foundLocalPlayer && outRank >= Friend_ScoreInfos.Length)// TRY TO PUT LOCAL PLAYER IN LAST SLOT
                {
                    if( PutLocalPlayerInLastSlot(ref Friend_ScoreInfos, outRank.ToString(), GameCenterBinding.playerAlias(), outScore) )
                        Friend_ScoreInfos[Friend_ScoreInfos.Length-1].numberLabel.text = outRank.ToString();
                }
            }
        }

        // OVERALL SCORES ARE READY
        if ( regularList != null && regularList.Count > 0 )
        {
            scoreIndex = 0;

            //<<------------------------ MULTIPLAYER PLAYER INTERFACE ------------------------->>
            localPlayerOnList = false;
            //<<------------------------ MULTIPLAYER PLAYER INTERFACE ------------------------->>

            for(int i = 0; i < Regular_ScoreInfos.Length; i++)
            {
                ActivateWithValidInfo(Regular_ScoreInfos[i], regularList, true);
            }

            // THIS CODE RENAMES OUR TOP 3 HIGHSCORE NUMBERS EVEN IF THEY ARE CHEATERS! 
            // IE. THE THIRD PLACE IS SHOWN AS SECOND PLACE
            if( Regular_ScoreInfos != null && 
                Regular_ScoreInfos.Length > 2 && 
                Regular_ScoreInfos[0] != null &&
                Regular_ScoreInfos[1] != null && 
                Regular_ScoreInfos[2] != null &&
                null != Regular_ScoreInfos[0].numberLabel &&
                null != Regular_ScoreInfos[1].numberLabel &&
                null != Regular_ScoreInfos[2].numberLabel)
            {
                Regular_ScoreInfos[0].numberLabel.text = "1";
                Regular_ScoreInfos[1].numberLabel.text = "2";
                Regular_ScoreInfos[2].numberLabel.text = "3";
            }

            //<<------------------------ MULTIPLAYER PLAYER INTERFACE ------------------------->>
            if( !localPlayerOnList )
            {  
                int    outRank = 4;
                string outScore   = rr.charComp.LocalHighScore.ToString("N0");

                // SPECIAL CASE.  WE RETRIEVE ALLTIME LEADERBOARD ENTRIES FOR OUR PLAYER OUTSIDE OF A LEADERBOARD SINCE THAT AFFECTS COST
                if( currentScoreType == ScoreType.ALLTIME && ScoreTracker.instance.playerPointsScore != null )
                {
                    outRank = ScoreTracker.instance.playerPointsScore.rank;
                    long rawScore = ScoreTracker.instance.playerPointsScore.value;
                    outScore = rawScore.ToString("N0");
                }

                bool foundLocalPlayer = (currentScoreType == ScoreType.ALLTIME) ? true : FindRankInLeaderboard(regularList, GameCenterBinding.playerIdentifier(), out outRank, out outScore );
                
                if (foundLocalPlayer && outRank >= Regular_ScoreInfos.Length)// TRY TO PUT LOCAL PLAYER IN LAST SLOT
                {
                    if( PutLocalPlayerInLastSlot(ref Regular_ScoreInfos, outRank.ToString(), GameCenterBinding.playerAlias(), outScore) )
                        Regular_ScoreInfos[Regular_ScoreInfos.Length-1].numberLabel.text = outRank.ToString();
                }
            }
        }
    }

    //<<------------------------ multiplayerinterface ------------------------->>
    //if our local player isn't on the list (either not cheater, or not in the top 5 overall)
    //we need to put him in the last slot
    private bool PutLocalPlayerInLastSlot(ref ScoreInfo[] _scoreInfos, string _ourRank, string _ourAlias, string _ourScore)
    {
        if( _scoreInfos != null && rr && rr.camComp && rr.camComp.scoreTracker != null)
        {
            int lastPositionIndex = _scoreInfos.Length-1;
            if ( _scoreInfos[lastPositionIndex] != null )
            {
                FillScoreInfo(ref _scoreInfos[lastPositionIndex], _ourRank, _ourAlias, _ourScore, localPlayerScoreColor);
                return true;
            }
        }
        return false;
    }

    private bool FindRankInLeaderboard(List< GameCenterScore > _gcList, string _playerID, out int _outRank, out string _outScore)
    {
        _outRank = 0;
        _outScore = "Error";

        if (_gcList != null)
        {
            for (int i = 0; i < _gcList.Count; i++)
            {
                if( string.Equals(_playerID, _gcList[i].playerId ) )
                {
                    _outRank = i+1;

                    long rawScore = _gcList[i].value;
                    _outScore = rawScore.ToString("N0"); 
                    return true;
                }
            }
        }
        return false;
    }

    private void EnableNoScores(bool _showLocalScore, bool _gameCenterAuthenticated, bool _showFriendsScore, bool _showOverallScores)
    {    
        if (ScoreUI != null && OverallScoreUI != null && FriendScoreUI != null)
        {
            if (!_showFriendsScore)
                NGUITools.SetActive(FriendScoreUI, false);

            if (!_showOverallScores)
                NGUITools.SetActive(OverallScoreUI, false);
        }

        if ( _gameCenterAuthenticated ) // CONNECTED, BUT NO SCORES SUBMITTED YET
        {
            if( NoScoreUI != null && !NoScoreUI.active )
                NGUITools.SetActive(NoScoreUI, false);

            if( WaitingScoreUI != null && WaitingOverallScoreUI != null )
            {
                NGUITools.SetActive(WaitingScoreUI, !_showFriendsScore);
                NGUITools.SetActive(WaitingOverallScoreUI, !_showOverallScores);
            }
        }
        else // NOT CONNECTED TO SERVER (GAME CENTER)
        {
            if (WaitingScoreUI != null && WaitingScoreUI.active)
                NGUITools.SetActive(WaitingScoreUI, false);

            if (WaitingOverallScoreUI != null && WaitingOverallScoreUI.active)
                NGUITools.SetActive(WaitingOverallScoreUI, false);

            if (ScoreUI != null && ScoreUI.active)
                NGUITools.SetActive(ScoreUI, false);

            if (NoScoreUI != null)
                NGUITools.SetActive(NoScoreUI, true);
 
        }

        if( !_showLocalScore ) 
        {
            if (Local_ScoreInfo.Length > 0 && Local_ScoreInfo[0].ParentObject != null)
                NGUITools.SetActive(Local_ScoreInfo[0].ParentObject, false);
        }
        else if (rr != null && rr.charComp != null && Local_ScoreInfo.Length > 0)
        {
            ScoreInfo infoToFill = Local_ScoreInfo[0];
            string localRank = string.Format(string.Empty); // WE DON'T KNOW WHERE WE ARE ON THE LEADERBOARD INT8HIS CASE
            string name      = string.Format("个人最佳:"); 
            int temp = rr.charComp.LocalHighScore;
            string score     = temp.ToString("N0");          
            FillScoreInfo(ref infoToFill, localRank, name, score, defaultScoreColor); 
        }    
    }
    
    private bool IsCheaterID(int _id)
    {
        if (rr.camComp.scoreTracker == null)
            return false;

        if (rr.camComp.scoreTracker.cheaterPointsIndices == null)
            return false;

        for(int i = 0; i < rr.camComp.scoreTracker.cheaterPointsIndices.Count; i++)
        {
            if (rr.camComp.scoreTracker.cheaterPointsIndices[i] == _id)
                return true;
        }

        return false;
    }

    private void ActivateWithValidInfo(ScoreInfo _infoToFill, List< GameCenterScore > _scoreList, bool _shouldCheckForCheaters)
    {
        while (_scoreList.Count > scoreIndex) // ITERATE THROUGH SCORE LIST
        {
            // SET UP SOME INFORMATION WE MIGHT NEED
            GameCenterScore score = _scoreList[scoreIndex];            

            if ( !_shouldCheckForCheaters || ( _shouldCheckForCheaters && !IsCheaterID ( scoreIndex ) ) ) // IF WE ARE CHECKING FOR CHEATERS, BUT THIS PLAYER ISN'T ONE OR WE DON'T CARE, PLACE THIS SCORE!
            {
                if (_infoToFill != null) // FILL THE VALID SCORE INFO
                {
                    bool isLocalPlayer = false;
                    if( rr && rr.camComp && rr.camComp.scoreTracker != null && string.Equals(GameCenterBinding.playerIdentifier(), score.playerId))
                        isLocalPlayer = true;

                    Color scoreColor;
                    if (!isLocalPlayer)
                    {
                        scoreColor = defaultScoreColor;
                    }
                    else
                    {
                        scoreColor = localPlayerScoreColor;
                        
                        //<<------------------------ MULTIPLAYER PLAYER INTERFACE ------------------------->>
                        localPlayerOnList = true;
                    }
                    FillScoreInfo(ref _infoToFill, score.rank.ToString(), score.alias, score.value.ToString("N0"), scoreColor);
                }

                if (_infoToFill.ParentObject != null)
                    NGUITools.SetActive(_infoToFill.ParentObject, true); 
                
                scoreIndex++;             
                break;
            }
            scoreIndex++;       
        }
    }

    private void FillScoreInfo(ref ScoreInfo _scoreToFill, string _rank, string _name, string _score, Color _textColor)
    {
        if (_scoreToFill != null)
        {
            if (null != _scoreToFill.numberLabel)
            {
                _scoreToFill.numberLabel.text = _rank;
                _scoreToFill.numberLabel.color = _textColor;

                // WE NEED TO SCALE THE FONT DIFFERENTLY DEPENDING WHAT RANK THEY ARE BECAUSE
                // THE FONT SIZE CHANGES WHEN THEY ARE DOUBLE OR TRIPLE DIGIT
                Vector3 scale = Vector3.one;
                scale.x *= 32-2*(_rank.Length-1); // we'll decrement the y
                scale.y = scale.x;
                if (scale.x >= 28)
                {
                    scale.x = 36;
                    scale.y = 36;
                }
                _scoreToFill.numberLabel.transform.localScale = scale;
            }

            if (null != _scoreToFill.nameLabel)
            {
                _scoreToFill.nameLabel.text = _name;
                _scoreToFill.nameLabel.color = _textColor;
            }

            if (null != _scoreToFill.scoreLabel)
            {
                _scoreToFill.scoreLabel.text = _score;
                _scoreToFill.scoreLabel.color = _textColor;
            }
        }
    }
    
    private void FillScoresWithDummyInfo()
    {       
        int friendSlot = 0;
        for(int i = 0; i < Friend_ScoreInfos.Length; i++)
        {
            FillScoreInfo(ref Friend_ScoreInfos[i], string.Format(""), string.Format(""), string.Format(""), defaultScoreColor);

            if (Friend_ScoreInfos[i].ParentObject)
                NGUITools.SetActive(Friend_ScoreInfos[i].ParentObject, true);
            
            friendSlot++;
        }

        int globalSlot = 0;
        for(int i = 0; i < Regular_ScoreInfos.Length; i++)
        {
            FillScoreInfo(ref Regular_ScoreInfos[i], string.Format(""), string.Format(""), string.Format(""), defaultScoreColor);
            
            if (Regular_ScoreInfos[i].ParentObject)
                NGUITools.SetActive(Regular_ScoreInfos[i].ParentObject, true);
            
            globalSlot++;
        }    
    }
    #endregion

}
