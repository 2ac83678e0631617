// The start: the startup scene (load_startup and startup): the Railrider object, every persistent object, the NGUI root with its panels, and the intro.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class Scenes
{
	/// <summary>
	/// Builds the whole persistent scene in a fixed order. The Railrider and its managers come
	/// first, then the 3D UI root and its loading panel, then the camera object with its HUD and
	/// shop and every panel assigned to their fields. After that come the player, spawning and
	/// dialogue, and the intro's own 2D UI is built last.
	/// </summary>
	static void Startup()
	{
		// Railrider first: its Awake makes the instance the others register with. Its children persist with it.
		GameObject rrGo = new GameObject("Railrider");
		Railrider rr = rrGo.AddComponent<Railrider>();
		// The four weights add up to 100 (50+30+10+10), so Coin carries half of the total and
		// Health and Armor a tenth each.
		rr.coinishPickupTypeChances = new[] { Chance(ObjectType.Coin, 50), Chance(ObjectType.Power, 30), Chance(ObjectType.Health, 10), Chance(ObjectType.Armor, 10) };
		Fill(rr);
		Go("PrefabManager", rrGo.transform, typeof(PrefabManager));
		Go("GraphicManager", rrGo.transform, typeof(GraphicManager));
		Go("Streamer", rrGo.transform, typeof(Streamer));
		Go("TapjoyHandler", rrGo.transform, typeof(TapjoyHandler));
		Go("AdColonyHandler", rrGo.transform, typeof(AdColonyHandler));

		// The NGUI root: its camera holds every panel; the loading screen first, so it hears the camera's first isLoadingLevel.
		GameObject root = Go("UI Root (3D)", null, typeof(UIRoot), typeof(DontDestroyOnLoad));
		GameObject uiCam = Go("Camera", root.transform, typeof(Camera), typeof(UICamera));
		Transform ui = uiCam.transform;
		UIPanel loading = Child<UIPanel>("LoadingScreen", ui);
		Get<InteractiveLoadingScreen>(loading.gameObject).panel = loading;
		Label("Label", loading.transform, "Loading");
		// Only the UIPanel component is switched off, not its GameObject, so the
		// InteractiveLoadingScreen on the same object stays active while nothing is drawn.
		loading.enabled = false;

		// RailriderCamera, RailriderHUD and RailriderShop all live on this one object, and the
		// MainCamera tag lets Camera.main find it.
		GameObject camGo = new GameObject("RailriderCamera");
		camGo.tag = "MainCamera";
		Get<Camera>(camGo);
		RailriderCamera cam = Get<RailriderCamera>(camGo);
		RailriderHUD hud = Get<RailriderHUD>(camGo);
		RailriderShop shop = Get<RailriderShop>(camGo);
		// Only the RailriderShop component is disabled; the object stays active because the camera
		// and HUD components share it.
		shop.enabled = false;

		// Both camera fields point at the same loading panel built above.
		cam.loadingScreenPanel = cam.load = loading;
		// Each "Prefab" field here receives a panel's GameObject, which Panel has already
		// deactivated, so every screen starts hidden under the UI camera.
		cam.mainMenuPrefab = Panel<InteractiveMenu>("MainMenu", ui, m => m.playButton = Button("PlayButton", m.transform)).gameObject;
		cam.settingsScreenPrefab = Panel<InteractiveSettings>("Settings", ui, s => Settings(s, camGo)).gameObject;
		cam.missionScreenPrefab = Panel<InteractiveMissionScreen>("Missions", ui, m => m.missionListItemPrefab = Filled<MissionListItem>(Prefab("MissionListItem")).gameObject).gameObject;
		cam.howToPlayPrefab = Panel<HowToPlayScreen>("HowToPlay", ui, HowToPlay).gameObject;
		cam.viperRoomScreenPrefab = Panel<InteractiveViperRoom>("ViperRoom", ui).gameObject;
		cam.shareScreenPrefab = Panel<InteractiveShareScreen>("ShareScreen", ui).gameObject;
		cam.interactiveFreeSuitScreen = Panel<InteractiveCoinReward>("FreeSuitScreen", ui);
		cam.junlinScreen = Panel<InteractiveCoinReward>("JunlinScreen", ui);
		cam.youlinScreen = Panel<InteractiveCoinReward>("YoulinScreen", ui);
		// The camera and the HUD share a single HeroList panel.
		cam.herolist = hud.herolist = Panel<HeroList>("HeroList", ui).gameObject;
		// The Background setup also writes cam.shoujiLabel, so that label lives inside the
		// Background panel and is set before the camera is filled.
		cam.backgroundScreenPrefabs = Panel<Background>("Background", ui, b => cam.shoujiLabel = Label("shoujiLabel", b.transform, "")).gameObject;
		cam.noticeScreenPrefabs = Panel<notice>("Notice", ui).gameObject;
		cam.meiriqiandaoPrefabs = Panel<Meiriqiandao>("Meiriqiandao", ui).gameObject;
		// Made with Child rather than Panel, so the ground sprite is not deactivated the way the
		// panels are.
		cam.ground = Child<UISprite>("ground", ui);

		hud.uiRootObj = root;
		hud.uiCameraObj = uiCam;
		hud.hudPrefab = Panel<InteractiveHUD>("HUD", ui, Hud).gameObject;
		cam.gameoverScreen = hud.gameOverPrefab = Panel<InteractiveGameOver>("GameOverScreen", ui).gameObject;
		hud.pausePrefab = Panel<InteractivePause>("Pause", ui).gameObject;
		// This runs after Panel has returned, and so after its Fill call. The three reward labels
		// must be set by then, or reading l.name throws.
		PauseRewards(hud.pausePrefab.GetComponent<InteractivePause>());
		hud.missileTutoiralPrefab = Panel<MissilesScreen>("MissileTutorial", ui).gameObject;
		hud.tapToContinuePrefab = Panel<GameOverTapToContinue>("TapToContinue", ui, t => t.continueTween = Get<TweenColor>(Label("continueTween", t.transform, "continue").gameObject)).gameObject;
		// The lookup depends on Hud having created a child named exactly "hudRightSide" under the
		// HUD panel. If that name changes, FindChild returns null and GetComponent throws.
		hud.weaponButtonAnchor = hud.hudPrefab.transform.FindChild("hudRightSide").GetComponent<UIAnchor>();
		hud.healthRechargeBlockPrefab = Prefab("RechargeHealthBlock");
		RechargeHealthBlock block = Get<RechargeHealthBlock>(hud.healthRechargeBlockPrefab);
		// The block gets five empty and five fill segments.
		block.rechargeEmpty = Many<UISprite>("rechargeEmpty", block.transform, 5);
		block.rechargeFill = Many<UISprite>("rechargeFill", block.transform, 5);
		hud.healthRechargeCenterPrefab = Prefab("RechargeHealthCenter");
		RechargeHealthCenter center = Get<RechargeHealthCenter>(hud.healthRechargeCenterPrefab);
		// The center gets three segments per side plus one center segment, giving seven empty and
		// seven fill sprites in all.
		center.leftEmpty = Many<UISprite>("leftEmpty", center.transform, 3);
		center.rightEmpty = Many<UISprite>("rightEmpty", center.transform, 3);
		center.leftFill = Many<UISprite>("leftFill", center.transform, 3);
		center.rightFill = Many<UISprite>("rightFill", center.transform, 3);
		center.centerEmpty = Child<UISprite>("centerEmpty", center.transform);
		center.centerFill = Child<UISprite>("centerFill", center.transform);
		hud.suitIconPrefab = Prefab("SuitIcon");
		Child<UISprite>("SuitIcon", hud.suitIconPrefab.transform);
		Get<TweenColor>(Label("Label", hud.suitIconPrefab.transform, "").gameObject);
		hud.suitActivationPrefab = Prefab("SuitActivation", typeof(TweenScale));
		Child<UISprite>("Sprite", hud.suitActivationPrefab.transform);
		Label("Label", hud.suitActivationPrefab.transform, "");
		// The 13 words become the prefabs mission_distance through mission_volcano in the order
		// written, so index 0 is mission_distance and index 12 is mission_volcano.
		hud.hudMissionIcons = Array.ConvertAll("distance coins orbs close health boost multiplier mission enemy armor emp boss volcano".Split(' '), n => Prefab("mission_" + n, typeof(UISprite)));
		Fill(hud);

		// The ContinueScreen, Tutorial_FreeOrbs and Tutorial_FreeCoins panels are found by name by the SplosionScene.
		Panel<InteractiveContinue>("ContinueScreen", ui);
		Panel<InteractiveOrbReward>("Tutorial_FreeOrbs", ui);
		Panel<InteractiveCoinReward>("Tutorial_FreeCoins", ui);

		shop.iapStorePrefab = Panel<InteractionIAP>("IAPStore", ui, IAPStore).gameObject;
		shop.getFreeOrbsPrefab = Panel<InteractiveGetFreeOrbs>("GetFreeOrbs", ui).gameObject;
		// The BoxCollider gives the item button something for NGUI's touch raycasts to hit.
		shop.iapStoreItem = Filled<ProductButton>(Prefab("IAPStoreItem", typeof(UIImageButton), typeof(BoxCollider))).gameObject;
		// Sixteen icon prefabs for the store items.
		shop.iapIconsObj = Prefabs("iapIcon", 16, typeof(UISprite));
		Fill(shop);
		// The camera is filled only here, after the HUD block has also written cam.gameoverScreen
		// and cam.herolist.
		Fill(cam);

		// The player: character, movement (with the model as its child), input.
		RailriderCharacter ch = Get<RailriderCharacter>(new GameObject("RailriderCharacter"));
		ch.soundOnPassBy = Prefabs("soundOnPassBy", 1);
		ch.soundOnArmorDamage = Prefabs("soundOnArmorDamage", 1);
		ch.punchParticlePool = Prefabs("punchParticle", 1);
		// Pool sizes: two thruster particles, five effect particles, and one each of the other
		// sounds and particles.
		ch.thrusterParticlePool = Prefabs("thrusterParticle", 2);
		ch.damageParticlePool = Prefabs("damageParticle", 1);
		ch.effectParticlePool = Prefabs("effectParticle", 5);
		ch.magnetCollider = Prefab("magnetCollider", typeof(SphereCollider));
		Fill(ch);
		// A root object with a CharacterController; the model built next is parented under it.
		GameObject movGo = Go("RailriderMovement", null, typeof(CharacterController));
		Filled<RailriderMovement>(movGo);
		Model(Go("RailriderModel", movGo.transform));
		Filled<RailriderInput>(new GameObject("RailriderInput"));

		// Spawning: the sequence manager with its sequences (children persist with it), the base object manager.
		SequenceManager sm = Get<SequenceManager>(new GameObject("SequenceManager"));
		sm.defaultSequence = Child<Sequence_Default>("DefaultSequence", sm.transform);
		sm.uberSequence = Child<Sequence_Uber>("UberSequence", sm.transform);
		sm.uberStreamSequence = Child<Sequence_Uber_Stream>("UberStreamSequence", sm.transform);
		// Both uber sequences are flagged uber and spawn UberCoin as their main type, while the
		// default sequence keeps its own settings.
		sm.uberSequence.isUber = sm.uberStreamSequence.isUber = true;
		sm.uberSequence.mainObjectType = sm.uberStreamSequence.mainObjectType = ObjectType.UberCoin;
		ObjectManager om = Get<ObjectManager>(new GameObject("ObjectManager"));
		om.isBaseObjectManager = true;
		om.objectTypePools = BasePools();

		DialogueController dc = Get<DialogueController>(new GameObject("DialogueController"));
		dc.commanderIcons = new[] { Prefab("commander", typeof(UISprite)) };
		// Enum.GetNames lists names in order of value, so commanderVO[i] is the prefab for the
		// i-th name by value. That index matches the enum's numeric value only while the values
		// run from 0 with no gaps.
		string[] ids = Enum.GetNames(typeof(EDialogueID));
		dc.commanderVO = new GameObject[ids.Length];
		for (int i = 0; i < ids.Length; i++)
			CommanderVO(dc.commanderVO[i] = Prefab(ids[i]));
		dc.radioOnSounds = Prefabs("radioOnSound", 1);
		dc.radioOffSounds = Prefabs("radioOffSound", 1);

		// The intro builds a second, 2D UI root, so it comes last, once every persistent object
		// above exists.
		Intro();
	}

	// A VO line: plays when spawned and goes inactive when its clip ends (the dialogue then lets the music and SFX back up).
	static void CommanderVO(GameObject vo)
	{
		AudioSettingsController asc = Get<AudioSettingsController>(vo);
		asc.audioType = AudioType.VO;
		asc.playOnAwake = true;
		// A two-second clip, so each VO line deactivates about two seconds after it starts
		// playing.
		asc.audio.clip = new AudioClip { length = 2f };
		Get<DisableOnAudioSourceNotPlaying>(vo);
	}

	static ObjectTypeChance Chance(ObjectType type, int chance)
	{
		ObjectTypeChance c = new ObjectTypeChance();
		c.type = type;
		c.chance = chance;
		return c;
	}

	// An NGUI panel (inactive until the code opens it) with the component T, set up and then filled.
	static T Panel<T>(string name, Transform parent, Action<T> setup = null) where T : Component
	{
		// The setup runs before Fill, so Fill sees the fields and children that setup created.
		// Deactivating comes last, so both steps work on an active object.
		GameObject go = Go(name, parent, typeof(UIPanel));
		T c = Get<T>(go);
		if (setup != null)
			setup(c);
		Fill(c);
		go.active = false;
		return c;
	}

	static void Settings(InteractiveSettings s, GameObject camGo)
	{
		Transform t = s.transform;
		// Each slider and mute checkbox reports to the camera object by function name, so those
		// names must match its handler methods.
		Notify(s.musicVolumeSlider = Child<UISlider>("musicVolumeSlider", t), camGo, "OnSliderChangeMusic");
		Notify(s.sfxVolumeSlider = Child<UISlider>("sfxVolumeSlider", t), camGo, "OnSliderChangeSfx");
		Notify(s.commanderVolumeSlider = Child<UISlider>("commanderVolumeSlider", t), camGo, "OnSliderChangeCommander");
		Notify(s.musicMute = Get<UICheckbox>(Button("musicMute", t)), camGo, "OnActivateMusicMute");
		Notify(s.sfxMute = Get<UICheckbox>(Button("sfxMute", t)), camGo, "OnActivateSFXMute");
		Notify(s.commanderMute = Get<UICheckbox>(Button("commanderMute", t)), camGo, "OnActivateCommanderMute");
		s.leftControlButton = Toggle("leftControlButton", t);
		s.rightControlButton = Toggle("rightControlButton", t);
		// Sharing one radioButtonRoot makes the two control buttons an NGUI radio group.
		// Unchecking the left one leaves the right as the chosen side.
		s.leftControlButton.radioButtonRoot = s.rightControlButton.radioButtonRoot = t;
		s.leftControlButton.isChecked = false;
		// The Viper Room button is hidden (no collider, no widgets) until the camera shows it.
		s.viperRoomButton = Button("viperRoomButton", t);
		s.viperRoomButton.collider.enabled = false;
		// Passing true includes widgets on inactive children too.
		foreach (UIWidget w in s.viperRoomButton.GetComponentsInChildren<UIWidget>(true))
			w.enabled = false;
	}

	// Each mission's reward label sits in its own group, which the pause panel hides for an empty mission slot.
	static void PauseRewards(InteractivePause p)
	{
		// Each label is moved under a new object named after it plus "Group"; a label named X ends
		// up under XGroup.
		foreach (UILabel l in new[] { p.missionReward1, p.missionReward2, p.missionReward3 })
			l.transform.parent = Go(l.name + "Group", p.transform).transform;
	}

	static void Notify(UISlider s, GameObject receiver, string fn) { s.eventReceiver = receiver; s.functionName = fn; }
	static void Notify(UICheckbox c, GameObject receiver, string fn) { c.eventReceiver = receiver; c.functionName = fn; }

	// A checkbox whose caption shows on/off through LabelToggle.
	static UICheckbox Toggle(string name, Transform parent)
	{
		GameObject b = Button(name, parent);
		// Button must create a child named exactly "Label", or FindChild returns null and this
		// line throws.
		LabelToggle lt = Get<LabelToggle>(b.transform.FindChild("Label").gameObject);
		lt.activeText = "on";
		lt.inactiveText = "off";
		UICheckbox c = Get<UICheckbox>(b);
		// The checkbox sends its change events to the LabelToggle's object, which switches the
		// caption between "on" and "off".
		c.eventReceiver = lt.gameObject;
		return c;
	}

	static void HowToPlay(HowToPlayScreen h)
	{
		h.continueButton = Button("continueButton", h.transform);
		// The continue button gets two separate UIButtonTween components.
		h.continueButton.AddComponent<UIButtonTween>();
		h.continueButton.AddComponent<UIButtonTween>();
		// totalPages must equal the length of both arrays: 4 instructions and 4 showcases.
		h.totalPages = 4;
		h.instructions = new string[4];
		h.tutorialShowcases = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			// Instruction text counts from 1 ("instructions 1" to "instructions 4"), while the
			// showcases are named from 0 (tutorialShowcase0 to tutorialShowcase3).
			h.instructions[i] = "instructions " + (i + 1);
			GameObject show = Go("tutorialShowcase" + i, h.transform);
			Get<TutorialObject>(show).continueButton = h.continueButton;
			Tween<TweenPosition>(show, show, "OnTweenOver");
			h.tutorialShowcases[i] = show;
		}
	}

	static void Hud(InteractiveHUD h)
	{
		Transform t = h.transform;
		GameObject health = h.hudHealthBar = Go("hudHealthBar", t);
		// Each of the four bars gets eight empty and eight fill segments; only the health bar's
		// empty segments are UISlicedSprite.
		h.hudHealthBarEmpty = Many("hudHealthBarEmpty", health.transform, 8, typeof(UISlicedSprite));
		h.hudHealthBarFill = Many("hudHealthBarFill", health.transform, 8, typeof(UISprite));
		GameObject gaia = h.hudGaiaHealthBar = Go("hudGaiaHealthBar", t);
		h.hudGaiaEmpty = Many("hudGaiaEmpty", gaia.transform, 8, typeof(UISprite));
		h.hudGaiaFill = Many("hudGaiaFill", gaia.transform, 8, typeof(UISprite));
		GameObject armor = h.hudArmorBar = Go("hudArmorBar", t);
		h.hudArmorBarEmpty = Many("hudArmorBarEmpty", armor.transform, 8, typeof(UISprite));
		h.hudArmorBarFill = Many("hudArmorBarFill", armor.transform, 8, typeof(UISprite));
		GameObject colossus = h.hudColossusArmorBar = Go("hudColossusArmorBar", t);
		h.hudColossusEmpty = Many("hudColossusEmpty", colossus.transform, 8, typeof(UISprite));
		h.hudColossusFill = Many("hudColossusFill", colossus.transform, 8, typeof(UISprite));
		h.hudRecoveryBarLeft = Go("hudRecoveryBarLeft", t, typeof(UISlider));
		// The recovery slider starts empty.
		h.hudRecoveryBarLeft.GetComponent<UISlider>().sliderValue = 0f;
		GameObject thumb = Go("BonusThumb", h.hudRecoveryBarLeft.transform, typeof(BonusThumb));
		Child<UISprite>("Sprite", thumb.transform);
		Label("Label", thumb.transform, "");
		// The name "hudRightSide" is looked up by FindChild in Startup to get the weapon button
		// anchor.
		GameObject side = Go("hudRightSide", t, typeof(UIAnchor));
		h.hudWeaponButton = Button("hudWeaponButton", side.transform);
		h.dialoguePanel = Child<UIPanel>("dialoguePanel", t);
		h.hudDialogueBox = Go("hudDialogueBox", h.dialoguePanel.transform, typeof(UISprite));
		h.hudCommanderText = Go("hudCommanderText", h.hudDialogueBox.transform, typeof(UILabel));
		h.hudCommanderIcon = Go("hudCommanderIcon", h.hudDialogueBox.transform);
	}

	// The model's placeholders: the suit materials and the body prefab (an Animation with the clips it plays, the bones it looks up).
	static void Model(GameObject go)
	{
		Get<AttachmentManager>(go);
		RailriderModel m = Get<RailriderModel>(go);
		// Five material sets of nine each.
		m.altMaterials = Mats("altMaterial", 9);
		m.mainMenuMaterials = Mats("mainMenuMaterial", 9);
		m.mainMenuHelmetMaterials = Mats("mainMenuHelmetMaterial", 9);
		m.upgradesMaterials = Mats("upgradesMaterial", 9);
		m.missionMaterials = Mats("missionMaterial", 9);
		m.modelRegular = PlayerModel("modelRegular");
		m.modelHeavy = PlayerModel("modelHeavy");
	}

	/// <summary>
	/// The 25 clip names are given to the Animation on every body built by Body.
	/// </summary>
	static readonly string[] playerClips = { "idle", "speedy_idle", "slow_idle", "boost_idle", "slow_bank_down", "slow_bank_left", "slow_bank_right", "slow_bank_up",
		"speedy_bank_down", "speedy_bank_left", "speedy_bank_right", "speedy_bank_up", "twitch_bank_down", "twitch_bank_left", "twitch_bank_right", "twitch_bank_up",
		"doabarrelroll_left", "doabarrelroll_right", "falling", "suit_power_up", "apex", "cosmic_fuse_pickup", "cosmic_fuse_toss", "death", "shop_idle" };

	static GameObject PlayerModel(string name)
	{
		GameObject model = Prefab(name);
		// Each model gets a "Body" child, plus a separate body prefab named after the model (for
		// example, modelRegularBody) that its PrefabSpawner holds.
		Body("Body", model.transform);
		Get<PrefabSpawner>(model).prefab = Body(name + "Body", null);
		return model;
	}

	// The body: child 0 of a model instance; body011 carries the renderer, Bip001 the bones.
	static GameObject Body(string name, Transform parent)
	{
		// A null parent makes a standalone prefab; otherwise the body becomes a child.
		GameObject body = parent ? Go(name, parent) : Prefab(name);
		Anim(body, playerClips);
		Go("body011", body.transform, typeof(SkinnedMeshRenderer));
		foreach (string bone in new[] { "Bip001 Spine1/Bip001 Neck/Bip001 Head", "Bip001 Spine1/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm",
			"Bip001 Spine1/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm", "Bip001 L Thigh/Bip001 L Calf", "Bip001 R Thigh/Bip001 R Calf" })
			Path(body.transform, "Bip001/Bip001 Pelvis/Bip001 Spine/" + bone);
		return body;
	}

	// The studio, title and comic panels, a full-screen tap to skip, and the intro's own loading panel.
	static void Intro()
	{
		// Unlike the 3D root, this root gets no DontDestroyOnLoad.
		GameObject root = Go("UI Root (2D)", null, typeof(UIRoot));
		Transform ui = Go("Camera", root.transform, typeof(Camera), typeof(UICamera)).transform;
		GameStartup gs = Get<GameStartup>(new GameObject("GameStartup"));
		gs.uiRootObj = root;
		gs.loadingScreenPanel = Child<UIPanel>("LoadingPanel", ui);
		gs.loadingScreenPanel.enabled = false;
		Label("Label", gs.loadingScreenPanel.transform, "Loading");
		gs.startupMusic = Child<AudioSettingsController>("StartupMusic", gs.transform);
		gs.startupMusic.audioType = AudioType.Music;
		gs.startupMusic.playOnAwake = true;
		gs.startupMusic.playOnUnmute = true;
		// A one-hour clip, so the music outlasts the intro.
		gs.startupMusic.audio.clip = new AudioClip { length = 3600f };
		gs.startupMusic.gameObject.active = false;
		string[] names = { "Studio", "Title", "Comic1", "Comic2" };
		gs.displayOrder = new GameStartPanel[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			GameStartPanel p = gs.displayOrder[i] = Child<GameStartPanel>(names[i], ui);
			// Four panels at three seconds each give twelve seconds if none is skipped.
			p.displayTime = 3f;
			Label("Label", p.transform, names[i]);
			p.gameObject.active = false;
		}
		// Taps anywhere are sent to the GameStartup object's TapToSkip.
		Button("TapToSkip", ui, gs.gameObject, "TapToSkip");
	}
}
