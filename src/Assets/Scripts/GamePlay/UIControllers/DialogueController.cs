/*
 * Shows commander voice lines. At startup it indexes the icon and voice prefabs by name and loads
 * dialogue entries from an XML resource into a map keyed by EDialogueID; each entry holds text, an
 * icon name and an audio name. ShowDialogue looks an entry up, spawns a radio-on sound and the
 * voice prefab, adds the icon and sets the label text, and Update then slides the dialogue box
 * between its min and max Y positions until the display time runs out. Requests that arrive while
 * the box is shown can be queued, and Update starts the head of the queue once the box closes;
 * with an empty queue it tries a random contextual line every 30 to 90 seconds by default.
 * Game-over lines use a separate label and skip both the queue and the sliding box.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml;

public class DialogueController : MonoBehaviour {

	/// <summary>
	/// True only while Start builds the dictionaries and parses the XML; Update does nothing during
	/// that window.
	/// </summary>
	bool _isLoading = false;
    public bool isLoading { get { return(_isLoading); } }
    public UILabel commanderText { get; set; }
    public UILabel goCommanderText { get; set; }
    public TypewriterEffect typeWriter { get; set; }
    public GameObject commanderIconPlacement { get; set; }
    public GameObject dialogueBox { get; set; }
    /// <summary>
    /// Change in lerpValue per second; at 5, a full slide in or out takes 0.2 seconds.
    /// </summary>
    public float boxScrollSpeed = 5.0f;
    /// <summary>
    /// Seconds the box stays up beyond the voice clip's length.
    /// </summary>
    public float delayTime = 2.0f;
    /// <summary>
    /// Local Y of the dialogue box when fully shown (lerpValue 1); the min value below is its
    /// hidden position (lerpValue 0).
    /// </summary>
    public float dialogueBoxMaxYPosition = 50.0f;
    public float dialogueBoxMinYPosition = -150.0f;
    public GameObject[] commanderIcons;
    public GameObject[] commanderVO;
    /// <summary>
    /// Filled by LoadDialogue; each entry supplies the text, icon name and audio name used by both
    /// Show methods.
    /// </summary>
    Dictionary<EDialogueID, CommanderAudio> dialogueElements = new Dictionary<EDialogueID, CommanderAudio>();
    /// <summary>
    /// Voice prefabs keyed by GameObject name; an entry's audio attribute must match one of these
    /// names or the line is skipped.
    /// </summary>
    Dictionary<string, GameObject> _dialogueAudio = new Dictionary<string, GameObject>();
    /// <summary>
    /// Icon prefabs keyed by GameObject name; the characterIcon value is read with the indexer, so
    /// a name with no match throws KeyNotFoundException.
    /// </summary>
    Dictionary<string, GameObject> _dialogueIcon = new Dictionary<string, GameObject>();
    /// <summary>
    /// Pending ids in arrival order; ShowDialogue keeps it free of duplicates and Update always
    /// plays index 0 next.
    /// </summary>
    List<EDialogueID> queueDialogue = new List<EDialogueID>();
    /// <summary>
    /// Icon instance currently on screen; Update destroys it once the box has slid fully away.
    /// </summary>
    GameObject newCommanderIcon;
    protected Railrider railrider;
    /// <summary>
    /// Seconds left before the box starts sliding out, e.g. delayTime 2 plus a 3.5 second clip
    /// gives 5.5.
    /// </summary>
    float totalDisplayTime = 0.0f;
    /// <summary>
    /// Slide progress from 0 (hidden, at dialogueBoxMinYPosition) to 1 (shown, at
    /// dialogueBoxMaxYPosition).
    /// </summary>
    float lerpValue = 0.0f;
    bool bDisplayBox = false;
    /// <summary>
    /// Starts at 0, so the first random pick happens on the first unpaused frame with no box and an
    /// empty queue.
    /// </summary>
    float nextDisplayTime = 0f;
    /// <summary>
    /// Bounds in seconds for the wait between random picks.
    /// </summary>
    public float minDialogueInterval = 30.0f;
    public float maxDialogueInterval = 90.0f;
    public bool bBoxDisplayed { get { return(bDisplayBox); } }
    /// <summary>
    /// Set by the last Show call; Update watches its game object to detect when the voice has
    /// ended.
    /// </summary>
    AudioSettingsController currentASC = null;
    public AudioSettingsController CurrentASC { get { return(currentASC); } }
    AudioSource currentSource = null;
    public AudioSource CurrentSource { get { return(currentSource); } }
    public GameObject[] radioOnSounds;
    public GameObject[] radioOffSounds;
    /// <summary>
    /// Mute flag toggled by the F key; while it is set, both Show methods return at once.
    /// </summary>
    bool bShutup = false;

    private void Awake()
    {
        // Survives scene loads and registers on the Railrider singleton, so other code reaches it
        // as railrider.dialogueController; SelectRandomDialogue also calls through that reference.
        DontDestroyOnLoad(this.gameObject);
        railrider = Railrider.Instance;
        if(railrider)
        {
            railrider.dialogueController = this;
        }
    }

    // Use this for initialization
    void Start()
    {
        _isLoading = true;

        // Initialize Commander Icon Dictionary
        for(int i=0; i < commanderIcons.Length; i++)
        {
            // Dictionary.Add throws on a duplicate name, so every entry in commanderIcons, and
            // likewise in commanderVO, needs a distinct name.
            _dialogueIcon.Add(commanderIcons[i].name, commanderIcons[i]);
        }

        // Initialize Commander Audio Dictionary   
        for(int i=0; i < commanderVO.Length; i++)
        {
            _dialogueAudio.Add(commanderVO[i].name, commanderVO[i]);
            if(null != railrider && null != railrider.prefabManager)
            {
                // Each voice prefab is set up in the prefab manager's pool so ShowDialogue can
                // Spawn it later; this is skipped when there is no manager.
                railrider.prefabManager.SetupPrefabPool(commanderVO[i], 1, true);
            }
        }
        LoadDialogue();
        _isLoading = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Runs before the pause check, so the end of a voice line is caught even while paused:
        // once the spawned voice object deactivates, the references are dropped and one random
        // radio-off sound is spawned.
        if(null != currentASC && !currentASC.gameObject.active)
        {
            currentASC = null;
            currentSource = null;
            
            int i = UnityEngine.Random.Range(0, radioOffSounds.Length);
            railrider.prefabManager.Spawn(radioOffSounds[i], Vector3.zero, Quaternion.identity);
        }
        // While loading or paused, the box neither moves nor counts down and no new line starts;
        // the F toggle below is skipped too.
        if(isLoading || railrider.isPaused)
        {
            return;
        }


        if(bDisplayBox)
        {
            totalDisplayTime -= Time.deltaTime;
            if(totalDisplayTime <= 0.0f)
            {
                // Not clamped below 0; the check below ends the display as soon as the value
                // reaches or passes 0.
                lerpValue -= boxScrollSpeed * Time.deltaTime;
            }
            else
            {
                lerpValue = Mathf.Min(1.0f, lerpValue + boxScrollSpeed * Time.deltaTime);
            }
            // Mathf.Lerp clamps its third argument to 0..1; with the defaults, lerpValue 0.5 gives
            // Lerp(-150, 50, 0.5) = -50.
            float yPos = Mathf.Lerp(dialogueBoxMinYPosition, dialogueBoxMaxYPosition, lerpValue);

            if(dialogueBox)
            {
                Vector3 boxPos = dialogueBox.transform.localPosition;
                dialogueBox.transform.localPosition = new Vector3(boxPos.x, yPos, boxPos.z);
            }
            // Box fully hidden: clear the flag and audio references and remove the icon, so the
            // else branch can start the next line on a later frame.
            if(lerpValue <= 0.0f)
            {
                bDisplayBox = false;
                currentASC = null;
                currentSource = null;
                Destroy(newCommanderIcon);
            }
        }
        else
        {
            // Queued requests take priority over random lines; the random timer is reset only
            // after a random pick.
            if(queueDialogue.Count > 0)
            {
                // Uses the default que=true; once ShowDialogue passes its early checks it removes
                // the id from the queue, so an id with no dialogue entry is dropped rather than
                // retried.
                ShowDialogue(queueDialogue[0]);
            }
            else if(Time.time > nextDisplayTime)
            {
                SelectRandomDialogue();
                // With the defaults, the next attempt comes 30 to 90 seconds later whether or not
                // a line was shown.
                nextDisplayTime = Time.time + Random.Range(minDialogueInterval, maxDialogueInterval);
            }
        }
        if(Application.platform != RuntimePlatform.Android && Input.GetKeyDown(KeyCode.F))
        {
            bShutup = !bShutup;
        }
    }

    /// <summary>
    /// Only rolls 1 to 7 of Random.Range(1, 21) (7 of 20, i.e. 35%) consider a line at all, and the
    /// areas below are tested in order, so only the first matching one applies.
    /// </summary>
    void SelectRandomDialogue()
    {
        //Decide on low-odds contextual random dialog here. Contextual random dialog is dialog that makes sense at a certain point in the game w/o direct event
        //triggering of the dialog. Example is the commander bringing you up to speed when he rescues you in the middle city.

        int i = Random.Range(1, 21);

        if (null == railrider.mapTracker || null == railrider.charComp || !railrider.charComp.alive) //when the charcomp is null or not alive, no dialog should display to the player.
        {
            return;
        }
        switch(i)
        {
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
                if (railrider.mapTracker.middleCity)
                {
                    // Values 0..199: 0-4 (2.5%) gives the first line, 5-8 and 9-12 (2% each) the
                    // next two, and the rest give nothing.
                    int cityOdds = Random.Range(0, 200);

                    if (cityOdds <= 4)
                    {
                        // Passing false means the request is dropped rather than queued if a box
                        // is already showing.
                        railrider.dialogueController.ShowDialogue(EDialogueID.dialogue_peeling_off_buildings, false);
                    }
                    else if (cityOdds <= 8)
                    {
                        railrider.dialogueController.ShowDialogue(EDialogueID.dialogue_no_time_for_window_shopping, false);
                    }
                    else if (cityOdds <= 12)
                    {
                        railrider.dialogueController.ShowDialogue(EDialogueID.dialogue_surprise_around_every_corner, false);
                    }
                }
                else if (railrider.mapTracker.middleCave)
                {
                    // Values 0-2 of 0..99, a 3% chance.
                    int caveOdds = Random.Range(0, 100);
                    if (caveOdds <= 2)
                    {
                        railrider.dialogueController.ShowDialogue(EDialogueID.dialogue_could_you_have_found_a_smaller_cave, false);
                    }
                }
                else if (railrider.mapTracker.middleEscape)
                {
                    int escapeOdds = Random.Range(0, 200);

                    if (escapeOdds <= 4)
                    {
                        railrider.dialogueController.ShowDialogue(EDialogueID.dialogue_get_that_out_of_here, false);
                    }
                    else if (escapeOdds <= 8)
                    {
                        railrider.dialogueController.ShowDialogue(EDialogueID.dialogue_not_out_of_the_woods_yet, false);
                    }
                    else if (escapeOdds <= 12)
                    {
                        railrider.dialogueController.ShowDialogue(EDialogueID.dialogue_hurry_its_gonna_blow, false);
                    }
                }
                else if (railrider.mapTracker.middleSeeSky)
                {
                    // The only case with no extra roll: whenever the 35% roll lands here, the line
                    // is requested.
                    railrider.dialogueController.ShowDialogue(EDialogueID.dialogue_hold_on_a_little_longer, false);
                }  
                else if (null != railrider.sequenceManager && railrider.sequenceManager.CurrentSequence 
                            && railrider.sequenceManager.CurrentSequence.name == "Sequence_RobotBoss")
                {
                    int robotOdds = Random.Range(0, 100);
                    if (robotOdds <= 2)
                    {
                        // Unlike the other random lines, this request is queued if a box is
                        // already up.
                        railrider.dialogueController.ShowDialogue(EDialogueID.dialogue_whats_inside_that_thing, true);
                    }
                }
                break;
        }
    }

    // Context for dialogue selection
    public void SelectContextualDialogue(DialogueContext context)
    {
        //Decide on positive and/or odd is low, contextual, random(ish) dialog here.

        int i = Random.Range(0, 2);
        // On roll 0 every context except take_damage tries a praise line; take_damage always takes
        // the else branch.
        if (i == 0 && context != DialogueContext.take_damage)
        {
            // Only 11 of the 5000 values (4, 8, ... 44) pick a line, so each praise line has a 1
            // in 10000 chance per call overall.
            i = Random.Range(0, 5000);
            if (i == 4)
            {
                ShowDialogue(EDialogueID.dialogue_just_like_i_taught_you, false);
                return;
            }
            if (i == 8)
            {
                ShowDialogue(EDialogueID.dialogue_yes, false);
                return;
            }
            if (i == 12)
            {
                ShowDialogue(EDialogueID.dialogue_nice_moves, false);
                return;
            }  
            if (i == 16)
            {
                ShowDialogue(EDialogueID.dialogue_great, false);
                return;
            }
            if (i == 20)
            {
                ShowDialogue(EDialogueID.dialogue_keep_it_up, false);
                return;
            }
            if (i == 24)
            {
                ShowDialogue(EDialogueID.dialogue_incredible, false);
                return;
            } 
            if (i == 28)
            {
                ShowDialogue(EDialogueID.dialogue_amazing, false);
                return;
            }           
            if (i == 32)
            {
                ShowDialogue(EDialogueID.dialogue_sensational, false);
                return;
            }
            if (i == 36)
            {
                ShowDialogue(EDialogueID.dialogue_spectacular, false);
                return;
            }          
            if (i == 40)
            {
                ShowDialogue(EDialogueID.dialogue_fantastic, false);
                return;
            }
            if (i == 44)
            {
                ShowDialogue(EDialogueID.dialogue_uncanny, false);
                return;
            }
        }
        else
        {
            // 5 of 1000 values pass: a non-damage context that reaches this branch shows a line on
            // 0.25% of calls overall, take_damage on 0.5%, and a context with no case below shows
            // nothing.
            i = Random.Range(0, 1000);
            if (i < 5)
            {
                switch (context)
                {
                    case DialogueContext.breaking_friends_high_score:
                        ShowDialogue(EDialogueID.dialogue_you_got_him, false);
                        break;
                    case DialogueContext.near_miss:
                    case DialogueContext.collecting_health_armor:
                        ShowDialogue(EDialogueID.dialogue_yikes_that_was_close, false);
                        break;
                    case DialogueContext.destroying_mines:
                    case DialogueContext.destroying_enemies:
                    case DialogueContext.destroying_boss:
                        // Either line, with equal odds.
                        int which = Random.Range(0, 2);
                        if(which == 0)
                        {
                            ShowDialogue(EDialogueID.dialogue_you_got_him, false); 
                        }
                        else
                        {
                            ShowDialogue(EDialogueID.dialogue_yikes_that_was_close, false);
                        }
                        break;
                    case DialogueContext.take_damage:
                        // Values 0..9, so each of the ten lines is equally likely.
                        i = Random.Range(0, 10);
                        switch(i)
                        {
                            case 0:
                                ShowDialogue(EDialogueID.dialogue_watch_out, false);
                                break;
                            case 1:
                                ShowDialogue(EDialogueID.dialogue_youre_making_me_dizzy, false);
                                break;
                            case 2:
                                ShowDialogue(EDialogueID.dialogue_careful_i_only_have_one_of_these_suits, false);
                                break;
                            case 3:
                                ShowDialogue(EDialogueID.dialogue_ouch_that_had_to_hurt, false);
                                break;
                            case 4:
                                ShowDialogue(EDialogueID.dialogue_ouch, false);
                                break;
                            case 5:
                                ShowDialogue(EDialogueID.dialogue_collisions, false);
                                break;
                            case 6:
                                ShowDialogue(EDialogueID.dialogue_pull_it_together, false);
                                break;
                            case 7:
                                ShowDialogue(EDialogueID.dialogue_youre_wrecking_my_suit, false);
                                break;
                            case 8:
                                ShowDialogue(EDialogueID.dialogue_remember_your_training, false);
                                break;
                            case 9:
                                ShowDialogue(EDialogueID.dialogue_shake_it_off, false);
                                break;
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Drops all pending requests and stops the current voice; the box keeps its current timing.
    /// </summary>
    public void ClearQueue()
    {
        if(null != queueDialogue)
        {
            queueDialogue.Clear();
        } 
        if(null != currentASC)
        {
            currentASC.StopAudio();
        }
    }

    /// <summary>
    /// With both values at 0, the next unpaused Update pushes lerpValue below 0 and closes the box
    /// in a single frame instead of sliding it out.
    /// </summary>
    public void StopDialogue()
    {
        ClearQueue();
        totalDisplayTime = 0.0f;
        lerpValue = 0.0f;
    }
    
    /// <summary>
    /// Reads the persistent counter that both Show methods raise each time a line starts, e.g. key
    /// "dialogue_yesPlayCount"; returns 0 if the line has never played.
    /// </summary>
    public int GetPlayCount(EDialogueID id)
    {
        string key = id.ToString() + "PlayCount";
        return(FastPlayerPrefs.GetInt(key, 0));
    }
    
    // Should activate the dialogueBox
    public void ShowDialogue(EDialogueID id, bool que = true)
    {
        if(bShutup || null == railrider || null == railrider.fallingGuide || railrider.isInCredits)
        {
            return;
        }
        // While a box is up, a queueable request is appended once; a repeat of an id that is
        // already waiting is ignored.
        if(bDisplayBox && que && !queueDialogue.Contains(id))
        {
            queueDialogue.Add(id);
            return;
        }
        // A non-queued request made while a box is up is dropped.
        if(bDisplayBox || null == dialogueBox)
        {
            return;
        }
        queueDialogue.Remove(id);

        if(!dialogueElements.ContainsKey(id))
        {
            Debug.Log("Missing Dialogue Key: " + id.ToString());
            return;
        }

        // The box slides in only when the current sequence's mainObjectType is not Invalid;
        // otherwise the voice, icon and text below are still set up without the flag.
        if(Railrider.Instance.sequenceManager.CurrentSequence.mainObjectType != ObjectType.Invalid)
        {
            bDisplayBox = true;
        }

        if(!dialogueBox.active && dialogueBox.transform.parent != null)
        {
            dialogueBox.transform.parent.gameObject.ActivateRecursively(); // show the parent so that the dialogue can show
        }
        // Each shown line starts its slide from the hidden position.
        lerpValue = 0.0f;

        CommanderAudio ca = dialogueElements[id];

        // Make sure new Dialogue is stored
        if(!_dialogueAudio.ContainsKey(ca.GetDialogueAudio()))
        {
            bDisplayBox = false;
            return;
        }

        int i = Random.Range(0, radioOnSounds.Length);
        railrider.prefabManager.Spawn(radioOnSounds[i], Vector3.zero, Quaternion.identity);

        GameObject sound = _dialogueAudio[ca.GetDialogueAudio()];
        GameObject icon = _dialogueIcon[ca.GetDialogueIconName()];

        Transform newSource = railrider.prefabManager.Spawn(sound, Vector3.zero, Quaternion.identity); // get the new instance
        
        // If the pool returns no instance, the component on the prefab itself is used.
        if(null != newSource)
        {
            currentASC = newSource.GetComponent<AudioSettingsController>();
        }
        else
        {
            currentASC = sound.GetComponent<AudioSettingsController>();
        }
        currentSource = null != currentASC ? currentASC.audio : null;

        // E.g. delayTime 2 and a 3 second clip give 5 seconds before the slide out; without a clip
        // only delayTime counts.
        totalDisplayTime = delayTime;
        if(null != currentSource && null != currentSource.clip)
        {
            totalDisplayTime += currentASC.audio.clip.length;
        }

        // Added under commanderIconPlacement at a fixed scale; Update destroys it when the box
        // closes.
        newCommanderIcon = NGUITools.AddChild(commanderIconPlacement, icon);
        newCommanderIcon.transform.localScale = new Vector3(151.2f, 140f, 1.0f);

        commanderText.text = ca.GetDialogueText();

        // Persistent play counter, read back by GetPlayCount.
        string key = id.ToString() + "PlayCount";
        int playCountValue = FastPlayerPrefs.GetInt(key, 0);
        FastPlayerPrefs.SetInt(key, ++playCountValue);
    }

    /// <summary>
    /// Same lookup and spawning as ShowDialogue, but with no queue and no slide: it never sets
    /// bDisplayBox to true, and it writes to goCommanderText.
    /// </summary>
    public void ShowGameOverDialogue(EDialogueID id)
    {
        if(bShutup || null == railrider || null == railrider.fallingGuide || railrider.isInCredits)
        {
            return;
        }
        if(!dialogueElements.ContainsKey(id))
        {
            Debug.Log("Missing Dialogue Key: " + id.ToString());
            return;
        }

        CommanderAudio ca = dialogueElements[id];

        // Make sure new Dialogue is stored
        if(!_dialogueAudio.ContainsKey(ca.GetDialogueAudio()))
        {
            bDisplayBox = false;
            return;
        }

        int i = Random.Range(0, radioOnSounds.Length);
        railrider.prefabManager.Spawn(radioOnSounds[i], Vector3.zero, Quaternion.identity);

        GameObject sound = _dialogueAudio[ca.GetDialogueAudio()];
        GameObject icon = _dialogueIcon[ca.GetDialogueIconName()];

        Transform newSource = railrider.prefabManager.Spawn(sound, Vector3.zero, Quaternion.identity); // get the new instance

        if(null != newSource)
        {
            currentASC = newSource.GetComponent<AudioSettingsController>();
        }
        else
        {
            currentASC = sound.GetComponent<AudioSettingsController>();
        }
        currentSource = null != currentASC ? currentASC.audio : null;

        totalDisplayTime = delayTime;
        if(null != currentSource && null != currentSource.clip)
        {
            totalDisplayTime += currentASC.audio.clip.length;
        }

        newCommanderIcon = NGUITools.AddChild(commanderIconPlacement, icon);
        newCommanderIcon.transform.localScale = new Vector3(151.2f, 140f, 1.0f);

        goCommanderText.text = ca.GetDialogueText();

        string key = id.ToString() + "PlayCount";
        int playCountValue = FastPlayerPrefs.GetInt(key, 0);
        FastPlayerPrefs.SetInt(key, ++playCountValue);

      }

    /// <summary>
    /// Resets the game-over label to a fixed text, then may replace it with an upgrade hint.
    /// </summary>
    public void ChooseGameOverDialogue()
    {
        if(!goCommanderText)
            return;
        goCommanderText.text = "继续飞行";
        // there is no dialog associated with retry


        int i = Random.Range(0, 80);
        // Random.Range(0, 80) gives 0..79: 0-6 (7 values) try a weapon hint, 7-12 and 13-18 (6
        // each) try an upgrade or an armor hint, and the other 61 keep the fixed text.
        if(i <= 6)
        {
            // The missile unlock takes precedence over the duration or recharge upgrades.
            if(railrider.camComp.AffordUnlock(UNLOCKS.Shoot_Missile))
            {
                ShowGameOverDialogue(EDialogueID.dialogue_really_use_a_weapon);
            }
            else if(railrider.camComp.AffordUnlock(UNLOCKS.Shoot_Duration) || railrider.camComp.AffordUnlock(UNLOCKS.Shoot_Recharge))
            {
                ShowGameOverDialogue(EDialogueID.dialogue_upgrade_weapons);
            }
        }
        else if(i <= 12)
        {
            if(railrider.camComp.AffordSomething())
            {
                ShowGameOverDialogue(EDialogueID.dialogue_time_to_upgrade);
            }
        }
        else if(i <= 18)
        {
            if(railrider.charComp.GetArmorActive())
            {
                // Only when the armor ability count is 0 and a repair is affordable.
                if(railrider.charComp.abilityManager.QueryAbilityAmount(AbilityType.Armor) == 0 && railrider.camComp.AffordUnlock(UNLOCKS.Armor_Repair))
                {
                    ShowGameOverDialogue(EDialogueID.dialogue_refill_armor);
                }
            }
        }
    }

    /// <summary>
    /// Reads the Dialogue TextAsset from Resources as XML and adds one entry per dialogue element,
    /// built from its id, text, characterIcon and audio attributes.
    /// </summary>
    bool LoadDialogue()
    {
        string key = string.Empty;

        TextAsset textAsset = (TextAsset)Resources.Load("Dialogue", typeof(TextAsset));
        MemoryStream memStream = new MemoryStream(textAsset.bytes);
        XmlTextReader reader = new XmlTextReader(memStream);
        // With no resolver, external resources referenced by the XML are not resolved.
        reader.XmlResolver = null;
        
        while(reader.Read())
        {
            if(reader.IsStartElement("dialogue"))
            {
                CommanderAudio commanderVO = new CommanderAudio();

                key = reader.GetAttribute("id");
                commanderVO.SetDialogueText(reader.GetAttribute("text"));
                commanderVO.SetDialogueIconName(reader.GetAttribute("characterIcon"));
                commanderVO.SetDialogueAudio(reader.GetAttribute("audio"));

                // Enum.Parse throws on an id that is not an EDialogueID name, and Add below throws
                // on a repeated id, so each id must be valid and appear once.
                EDialogueID enumResult = (EDialogueID)System.Enum.Parse(typeof(EDialogueID), key);
                    
                dialogueElements.Add(enumResult, commanderVO);
            }
        }
        // Always returns true; parse failures surface as exceptions instead.
        return(true);
    }
}
