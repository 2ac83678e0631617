// The start: the gameplay level (level01), the spawned object prefabs and the graphics object manager.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class Scenes
{
	/// <summary>
	/// stageNames and stageLengths are parallel arrays: stage i gets length stageLengths[i]. They
	/// must stay the same length, because the loop runs over stageNames and indexes stageLengths.
	/// Index 3 is "Cave" (used by the gyro) and index 5 is "Core" (used for the boss sequence
	/// length), so reordering either array moves those too.
	/// </summary>
	static readonly string[] stageNames = { "Clouds", "CityEnter", "City", "Cave", "Magma", "Core", "CoreEnd", "CaveEscape", "CaveEscapeSeeSky", "CloudsEnd" };
	static readonly double[] stageLengths = { 1500, 300, 1500, 1500, 800, 1200, 300, 800, 300, 1000 };

	static void Level()
	{
		// The fuse registers with the character before the guide's Awake initializes the events.
		GameObject fuse = Go("CosmicFuse", null, typeof(CosmicFuse));
		// The fuse's model child carries the SphereCollider, and Fill then creates the fuse's
		// other empty fields one level deep.
		Go("Model", fuse.transform, typeof(SphereCollider));
		Fill(fuse.GetComponent<CosmicFuse>(), 1);

		// The boss animation reference holds the intro and outro clips on a RailriderBase child.
		// The holder is deactivated after setup, and the sequence keeps a reference to that
		// RailriderBase.
		GameObject bossRef = new GameObject("RobotBossAnimRef");
		GameObject anim = Go("AnimRef", bossRef.transform, typeof(RailriderBase));
		Anim(anim, "robot_boss_intro", "robot_boss_outro");
		bossRef.active = false;
		Sequence_RobotBoss bossSeq = Get<Sequence_RobotBoss>(new GameObject("Sequence_RobotBoss"));
		bossSeq.isBoss = true;
		bossSeq.mainObjectType = ObjectType.FloatObstacle;
		// Boss() builds the boss prefab once and returns the cached one on later calls.
		bossSeq.robotBossPrefab = Boss();
		bossSeq.robotBossAnimRefBase = anim.GetComponent<RailriderBase>();

		FallingGuide_Circle fg = Get<FallingGuide_Circle>(new GameObject("FallingGuide"));
		fg.stages = new Stage[stageNames.Length];
		// at is the running end of the previous stage. The stages come out as Clouds 0–1500,
		// CityEnter 1500–1800, City 1800–3300, Cave 3300–4800, Magma 4800–5600, Core 5600–6800,
		// CoreEnd 6800–7100, CaveEscape 7100–7900, CaveEscapeSeeSky 7900–8200 and CloudsEnd
		// 8200–9200.
		double at = 0;
		for (int i = 0; i < stageNames.Length; i++)
		{
			Stage_Prefab s = Child<Stage_Prefab>(stageNames[i], fg.transform);
			s.stageName = stageNames[i];
			s.length = stageLengths[i];
			s.interpBegin = at;
			// The compound assignment adds the length to at and yields the new value. Each stage
			// therefore ends exactly where the next one begins, with no gap or overlap.
			s.interpEnd = at += s.length;
			// Its building slices, as the Inspector sets them: blank placeholder prefabs, three 100 m slices leapfrogging ahead of the player.
			s.prefabs = new[] { Prefab(stageNames[i] + "Building") };
			// Three slices of 100 m each, with a despawn lead of 50 m.
			s.numInstances = 3;
			s.sliceLength = 100f;
			s.despawnLead = 50f;
			// Only City and Cave get their own ObjectManager. It holds a single FixedObstacle pool
			// of damaging blockers with chance 100, named after the stage, such as "CityBlocker".
			if (stageNames[i] == "City" || stageNames[i] == "Cave")
			{
				s.objectManager = Get<ObjectManager>(Go("ObjectManager", s.transform));
				s.objectManager.objectTypePools = new[] { Pool(ObjectType.FixedObstacle, 100, Obj(stageNames[i] + "Blocker", ObjectType.FixedObstacle, o => o.doesDamage = true)) };
			}
			fg.stages[i] = s;
		}
		Modifier_Gyro gyro = Get<Modifier_Gyro>(Go("CaveGyro", fg.transform));
		// Index 3 is Cave, so the gyro covers 3300–4800 and follows the Cave stage if the lengths
		// change.
		gyro.interpBegin = fg.stages[3].interpBegin;
		gyro.interpEnd = fg.stages[3].interpEnd;
		gyro.gyroSize = 0.5f;
		gyro.smoothLength = 100f;
		gyro.gyroSpeed = new Vector2(50f, 80f);

		Transform events = new GameObject("Events").transform;
		// Child<AudioSettingsController> goes through Get, which adds the AudioSource before the
		// controller. That is why .audio can be used straight away.
		AudioSource music = Child<AudioSettingsController>("LevelMusic", events).audio;
		Get<AudioSettingsController>(music.gameObject).audioType = AudioType.Music;
		// The 3600 s clip is a length long enough for any run.
		music.clip = new AudioClip { length = 3600f };
		// Music and wind both start at offset 1 from the start of Clouds and are marked as the
		// initial audio.
		Event_Audio audio = StageEvent<Event_Audio>("MusicEvent", events, "Clouds", StageRelativity.Beginning, 1, 0);
		audio.playAudioSource = music;
		audio.initialAudio = audio.isMusic = true;
		Event_Audio wind = StageEvent<Event_Audio>("WindEvent", events, "Clouds", StageRelativity.Beginning, 1, 0);
		wind.playAudioSource = Track("CloudsWind", events, AudioType.Env);
		wind.initialAudio = wind.isEnv = true;
		// As Cave begins, this event stops the level music and starts a separate cave music track.
		Event_Audio caveMusic = StageEvent<Event_Audio>("CaveMusicEvent", events, "Cave", StageRelativity.Beginning, 0, 0);
		caveMusic.stopAudioSource = music;
		caveMusic.playAudioSource = Track("CaveMusic", events, AudioType.Music);
		caveMusic.isMusic = true;
		// The step maximum multiplier event fires 100 into Clouds.
		StageEvent<Event_StepMaxMultiplier>("StepMaxMultiplier", events, "Clouds", StageRelativity.Beginning, 100, 0);
		// City and Cave each change the difficulty as they begin. City raises the base and maximum
		// speed, and Cave raises the base speed and the base field of view.
		Event_DifficultyChange city = StageEvent<Event_DifficultyChange>("CityDifficulty", events, "City", StageRelativity.Beginning, 0, 0);
		city.changeBaseSpeed = 2f;
		city.changeMaxSpeed = 5f;
		Event_DifficultyChange cave = StageEvent<Event_DifficultyChange>("CaveDifficulty", events, "Cave", StageRelativity.Beginning, 0, 0);
		cave.changeBaseSpeed = 2f;
		cave.changeFovBase = 5f;
		// The boss sequence starts with Core and runs for stageLengths[5], which is 1200, so it
		// covers the whole Core stage from 5600 to 6800.
		Event_Sequence boss = StageEvent<Event_Sequence>("BossSequence", events, "Core", StageRelativity.Beginning, 0, stageLengths[5]);
		boss.sequence = bossSeq;
		// The end event is bound to the same sequence object and fires as CoreEnd begins, right
		// where Core ends.
		StageEvent<Event_Sequence_End>("BossSequenceEnd", events, "CoreEnd", StageRelativity.Beginning, 0, 0).sequence = bossSeq;
		// Fuse pickup is placed by the Middle relativity of CoreEnd; the toss happens as
		// CaveEscape begins.
		StageEvent<Event_CosmicFusePickup>("CosmicFusePickup", events, "CoreEnd", StageRelativity.Middle, 0, 0);
		StageEvent<Event_CosmicFuseToss>("CosmicFuseToss", events, "CaveEscape", StageRelativity.Beginning, 0, 0);
		StageEvent<Event_Apex>("Apex", events, "CaveEscapeSeeSky", StageRelativity.Beginning, 0, 0);
		// Graphics spawning is allowed from 10 into Clouds and disallowed from the start of Magma.
		StageEvent<Event_Graphic_SpawningAllowed>("GraphicsAllowed", events, "Clouds", StageRelativity.Beginning, 10, 0);
		StageEvent<Event_Graphic_SpawningDisallowed>("GraphicsDisallowed", events, "Magma", StageRelativity.Beginning, 0, 0);
		StageEvent<Event_Graphic_FuseCount>("FuseCount", events, "CaveEscapeSeeSky", StageRelativity.Middle, 0, 0);

		// Found by name by the camera; registers itself with the Railrider.
		SplosionScene ss = Get<SplosionScene>(new GameObject("SplosionScene"));
		// phoenixOrbReduction is assigned before Fill. Fill leaves non-null fields alone, so it
		// keeps this prefab with its TweenPosition and child label.
		ss.phoenixOrbReduction = Prefab("phoenixOrbReduction", typeof(TweenPosition));
		Label("Label", ss.phoenixOrbReduction.transform, "");
		// The next two lines dereference the env and music controllers. They therefore rely on
		// Fill having given those fields a value.
		Fill(ss, 1);
		ss.audioEnvController.audioType = AudioType.Env;
		// One clip object serves both the ambience and the music controllers.
		ss.audioEnvController.audio.clip = ss.audioMusicController.audio.clip = new AudioClip { length = 3600f };

		// The shop's set-piece: the suit models ChangeMaterial re-skins, each under its own holder for the attachments.
		InGameShop inGameShop = Get<InGameShop>(new GameObject("InGameShop"));
		// Each shop model sits under its own Regular or Heavy holder under the shop object.
		inGameShop.regularModel = MenuModel("shopRegularModel", Go("Regular", inGameShop.transform).transform);
		inGameShop.heavyModel = MenuModel("shopHeavyModel", Go("Heavy", inGameShop.transform).transform);

		ReadyScreen_Background bg = Get<ReadyScreen_Background>(new GameObject("ReadyScreen_Background"));
		// Fill uses its default depth of 2 here, so components made for the background's fields
		// are filled two levels down.
		Fill(bg);
		Ready();
		// The object is tagged "RailriderLevelProperties", so it can be looked up by that tag.
		Go("RailriderLevelProperties", null, typeof(RailriderLevelProperties)).tag = "RailriderLevelProperties";
	}

	/// <summary>
	/// Creates a named child of the given type and attaches it to a stage by name, placement
	/// relativity, offset and length. The typed return value lets callers set the event's own
	/// fields afterwards.
	/// </summary>
	static T StageEvent<T>(string name, Transform parent, string stage, StageRelativity rel, double offset, double length) where T : StageEvent
	{
		T e = Child<T>(name, parent);
		e.stageName = stage;
		e.stageRelativity = rel;
		e.relativeOffset = offset;
		e.length = length;
		return e;
	}

	// A stage track: an AudioSource with a clip long enough for any run, and its AudioSettingsController.
	static AudioSource Track(string name, Transform parent, AudioType type)
	{
		// The controller comes with its AudioSource, because Get adds one first. The clip length
		// gives the track 3600 s.
		AudioSettingsController a = Child<AudioSettingsController>(name, parent);
		a.audioType = type;
		a.audio.clip = new AudioClip { length = 3600f };
		return a.audio;
	}

	// The ready screen under its own NGUI root; the buttons the code never registers send their handlers by name.
	static void Ready()
	{
		// Every button on the ready screen sends its handler by method name to the ReadyScreen
		// object itself, through a UIButtonMessage.
		GameObject root = Go("UI Root (Ready)", null, typeof(UIRoot));
		GameObject uiCam = Go("Camera", root.transform, typeof(Camera), typeof(UICamera));
		GameObject go = Go("ReadyScreen", uiCam.transform, typeof(UIPanel));
		ReadyScreen r = Get<ReadyScreen>(go);
		Transform t = go.transform;
		r.NGUICamera = uiCam.GetComponent<UICamera>();
		r.goButton = Get<UIImageButton>(Button("goButton", t, go, "ReadyHit"));
		r.quitButton = Get<UIImageButton>(Button("quitButton", t, go, "BackToMenuHit"));
		r.openUpgrades = Get<UIImageButton>(Button("openUpgrades", t, go, "ReadyScreenUpgradesHit"));
		r.readyTitleLabel = Label("readyTitleLabel", t, "READY");
		r.SuitSelectionUI = Go("SuitSelectionUI", t);
		Transform suit = r.SuitSelectionUI.transform;
		// There are two arrow buttons, and minSuitCountForArrowSelection below is set to 2.
		r.suitSelectionButtons = new[] { Button("PreviousSuitButton", suit, go, "PreviousSuitButtonHit"), Button("NextSuitButton", suit, go, "NextSuitButtonHit") };
		r.suitSprite = Child<UISprite>("suitSprite", suit);
		r.suitTitleLabel = Label("suitTitleLabel", suit, "");
		r.abilityDescriptionLabel = Label("abilityDescriptionLabel", suit, "");
		r.ScoreUI = Go("ScoreUI", t);
		// tabs and fns are parallel: tab i sends fns[i].
		string[] tabs = { "DailyButton", "WeeklyButton", "AllTimeButton" };
		string[] fns = { "DailyHit", "WeeklyHit", "AllTimeHit" };
		r.Score_Title_Labels = new UILabel[3];
		r.Score_Title_Backgrounds = new UISlicedSprite[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject tab = Button(tabs[i], r.ScoreUI.transform, go, fns[i]);
			// The title label is the caption child that Button made. The background is a
			// UISlicedSprite, which Get adds to the tab object itself.
			r.Score_Title_Labels[i] = tab.GetComponentInChildren<UILabel>();
			r.Score_Title_Backgrounds[i] = Get<UISlicedSprite>(tab);
		}
		r.StatusUI = Go("StatusUI", t);
		// Eight full and eight empty objects for health and for armor, each with a UISprite, named
		// with an index such as HealthBarFull0 to HealthBarFull7.
		r.HealthBars_Full = Many("HealthBarFull", r.StatusUI.transform, 8, typeof(UISprite));
		r.HealthBars_Empty = Many("HealthBarEmpty", r.StatusUI.transform, 8, typeof(UISprite));
		r.ArmorBars_Full = Many("ArmorBarFull", r.StatusUI.transform, 8, typeof(UISprite));
		r.ArmorBars_Empty = Many("ArmorBarEmpty", r.StatusUI.transform, 8, typeof(UISprite));
		r.MissionStatusUI = Go("MissionStatusUI", t);
		// Three missions, five friend scores, five regular scores and one local score. Each
		// element gets its own holder object.
		r.MissionInfos = Items<ReadyScreen.MissionInfo>("Mission", r.MissionStatusUI.transform, 3);
		r.Friend_ScoreInfos = Items<ReadyScreen.ScoreInfo>("FriendScore", r.ScoreUI.transform, 5);
		r.Regular_ScoreInfos = Items<ReadyScreen.ScoreInfo>("RegularScore", r.ScoreUI.transform, 5);
		r.Local_ScoreInfo = Items<ReadyScreen.ScoreInfo>("LocalScore", r.ScoreUI.transform, 1);
		r.minSuitCountForArrowSelection = 2;
		// Fill runs last. It only fills fields that are still null, so everything assigned above
		// is kept.
		Fill(r);
	}

	// ---- spawned objects (assets, made once)

	static ObjectTypePool[] basePools;
	/// <summary>
	/// Cache for Boss(), so the boss prefab is built once per process.
	/// </summary>
	static GameObject bossPrefab;

	/// <summary>
	/// The pools are built on the first call and the same array is returned after that. The
	/// FloatObstacle pool holds three prefabs: the base damaging obstacle, the tight one and the
	/// stunning mine "EMP".
	/// </summary>
	static ObjectTypePool[] BasePools()
	{
		if (basePools != null)
			return basePools;
		GameObject tight = Obj("ObstacleTight", ObjectType.FloatObstacle, o => o.doesDamage = true);
		GameObject emp = Obj("EMP", ObjectType.FloatObstacle, o => { o.doesStun = true; o.obstacleType = ObstacleType.Mine; });
		return basePools = new[] {
			Pool(ObjectType.Boost, 20, Obj("Boost", ObjectType.Boost, o => { o.increasesMultiplier = true; o.speedBoost = 5f; o.pointValue = 10; })),
			Pool(ObjectType.Coin, 10, Obj("Coin", ObjectType.Coin, o => { o.coinCount = 1; o.isTheCoinPrefab = true; })),
			Pool(ObjectType.Power, 5, Obj("PowerOrb", ObjectType.Power, o => { o.coinCount = 1; o.isThePowerOrbPrefab = true; })),
			Pool(ObjectType.Health, 5, Obj("Health", ObjectType.Health, null)),
			Pool(ObjectType.Armor, 5, Obj("Armor", ObjectType.Armor, null)),
			Pool(ObjectType.Magnet, 5, Obj("Magnet", ObjectType.Magnet, null)),
			Pool(ObjectType.UberCoin, 5, Obj("UberCoin", ObjectType.UberCoin, null)),
			Pool(ObjectType.Mission, 5, Obj("Mission", ObjectType.Mission, null)),
			Pool(ObjectType.Weapon, 5, Obj("Weapon", ObjectType.Weapon, null)),
			Pool(ObjectType.FloatObstacle, 25, Obj("Obstacle", ObjectType.FloatObstacle, o => o.doesDamage = true), tight, emp),
			Pool(ObjectType.FloatEnemy, 10, EnemyPrefab()) };
	}

	/// <summary>
	/// Makes one ObjectPool per prefab, in the order given, all under one type and chance. With no
	/// prefabs, the pools array is empty.
	/// </summary>
	static ObjectTypePool Pool(ObjectType type, int chance, params GameObject[] prefabs)
	{
		ObjectTypePool p = new ObjectTypePool();
		p.type = type;
		p.chance = chance;
		p.pools = new ObjectPool[prefabs.Length];
		for (int i = 0; i < prefabs.Length; i++)
		{
			p.pools[i] = new ObjectPool();
			p.pools[i].prefab = prefabs[i];
		}
		return p;
	}

	/// <summary>
	/// Each object is a prefab with a SphereCollider and a RailriderObject of the given type, plus
	/// one hit sound. Prefabs appends an index, so "Coin" gets "soundOnHitCoin0", which the Sound
	/// helper turns into an audio prefab. Extra components are added before setup runs, and setup
	/// only touches the RailriderObject.
	/// </summary>
	static GameObject Obj(string name, ObjectType type, Action<RailriderObject> setup, params Type[] comps)
	{
		GameObject go = Prefab(name, typeof(SphereCollider));
		RailriderObject o = Get<RailriderObject>(go);
		o.objectType = type;
		o.soundOnHit = Prefabs("soundOnHit" + name, 1);
		foreach (Type t in comps)
			Get(go, t);
		if (setup != null)
			setup(o);
		return go;
	}

	static GameObject ProjectilePrefab(string name)
	{
		// A projectile is a damaging FloatObstacle with a Projectile component. It is exempt from
		// the behind-player check.
		return Obj(name, ObjectType.FloatObstacle, o => { o.doesDamage = true; o.shouldCheckIfBehindPlayer = false; o.obstacleType = ObstacleType.Projectile; }, typeof(Projectile));
	}

	static GameObject EnemyPrefab()
	{
		// The enemy is a damaging flying FloatEnemy worth 50 points with shoot level 1.
		GameObject go = Obj("Enemy", ObjectType.FloatEnemy, o => { o.doesDamage = true; o.shootLevel = 1; o.pointValue = 50; o.obstacleType = ObstacleType.Enemy; }, typeof(Enemy_Fly));
		Enemy_Fly e = go.GetComponent<Enemy_Fly>();
		e.projectilePrefab = ProjectilePrefab("EnemyProjectile");
		e.doesFly = true;
		// The projectile prefab is assigned before Fill, so Fill keeps it. Depth 0 means
		// components made for the enemy's fields are not filled further.
		Fill(e, 0);
		return go;
	}

	// The robot boss: its model spawner's prefab carries the ModelHelper_RobotBoss and the spawners of its parts.
	static GameObject Boss()
	{
		if (bossPrefab)
			return bossPrefab;
		// the player flies through the boss: only its parts hit, and only its targets are shot at
		GameObject go = bossPrefab = Obj("RobotBoss", ObjectType.FloatEnemyBoss, null, typeof(Enemy_RobotBoss));
		Object.DestroyImmediate(go.collider);
		Anim(go, "robot_boss_intro", "robot_boss_outro");
		// Enemy_RobotBoss was added by Obj, so GetComponent finds it.
		Enemy_RobotBoss b = go.GetComponent<Enemy_RobotBoss>();
		b.isBoss = true;
		// a claw rides the boss's hand, off the rail, and strikes again after a hit
		b.armAttackPrefab = Obj("BossArmAttack", ObjectType.FloatObstacle, o => { o.doesDamage = true; o.obstacleType = ObstacleType.BossArm;
			o.shouldCheckIfBehindPlayer = o.destroyOnHit = false; o.disableColliderOnHit = true; });
		b.eyeLaserDamagePrefab = Obj("BossEyeLaserDamage", ObjectType.FloatObstacle, o => { o.doesDamage = true; o.obstacleType = ObstacleType.BossLaser; });
		b.shootTargetPrefab = Obj("BossShootTarget", ObjectType.FloatObstacle, o => o.shootLevel = 1);
		b.soundOnDeath = Prefabs("soundOnBossDeath", 1);
		// dying, it stays at the cosmic fuse the player falls towards, and blows up there
		b.fuseInterpCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(400f, 400f));
		GameObject model = Prefab("RobotBossModel");
		ModelHelper_RobotBoss mh = Get<ModelHelper_RobotBoss>(model);
		// Each part is a spawner whose prefab carries the named clips and rig path. The eye,
		// drill, base and thrusters have only rig_ROOT and no clips.
		mh.eyeSpawner = Part("eye", model.transform, "rig_ROOT");
		mh.eyelidsSpawner = Part("eyelids", model.transform, "rig_ROOT/rig_eyelids_lower", "robot_boss_eyelids_idle", "robot_boss_eyelids_open", "robot_boss_eyelids_close",
			"robot_boss_eyelids_slit", "robot_boss_eyelids_creepy", "robot_boss_eyelids_laser_start", "robot_boss_eyelids_laser_end", "robot_boss_eyelids_doors_start",
			"robot_boss_eyelids_doors_end", "robot_boss_eyelids_arm_start", "robot_boss_eyelids_arm_end");
		mh.drillSpawner = Part("drill", model.transform, "rig_ROOT");
		mh.baseSpawner = Part("base", model.transform, "rig_ROOT");
		mh.thrustersSpawner = Part("thrusters", model.transform, "rig_ROOT");
		mh.armSpawners = new PrefabSpawner[3];
		mh.doorSpawners = new PrefabSpawner[3];
		// Three arm spawners and three door spawners, indexed 0 to 2. Each arm hangs from the
		// right-hand rig chain.
		for (int i = 0; i < 3; i++)
		{
			mh.armSpawners[i] = Part("arm" + i, model.transform, "rig_ROOT/rig_arm01/rig_arm02/rig_arm03/rig_handR", "robot_boss_arm_idle", "robot_boss_arm_idle_down",
				"robot_boss_arm_idle_out", "robot_boss_arm_idle_special", "robot_boss_arm_punch", "robot_boss_arm_swing", "robot_boss_arm_death");
			// a claw hits from 2.3 s into its punch and 3.15 s into its swing, up to the clip's end
			Animation arm = mh.armSpawners[i].prefab.GetComponent<Animation>();
			arm.GetClip("robot_boss_arm_punch").length = 4f;
			arm.GetClip("robot_boss_arm_swing").length = 5f;
			mh.doorSpawners[i] = Part("door" + i, model.transform, "rig_ROOT/rig_doorF01", "robot_boss_door_open", "robot_boss_door_close");
			// Path reuses the door's existing rig_ROOT and adds rig_doorF04 beside rig_doorF01.
			Path(mh.doorSpawners[i].prefab.transform, "rig_ROOT/rig_doorF04");
		}
		// The spawners are set before Fill, so Fill keeps them. Depth 0 stops any further filling.
		Fill(mh, 0);
		// The model spawner lives on a "Model" child of the boss and spawns the helper-carrying
		// model prefab.
		b.modelSpawner = Get<PrefabSpawner>(Go("Model", go.transform));
		b.modelSpawner.prefab = model;
		Fill(b, 0);
		return go;
	}

	// A boss part: a spawner (under its own holder, whose pose the helper resets) of a prefab with an Animation and its rig.
	static PrefabSpawner Part(string name, Transform parent, string rig, params string[] clips)
	{
		// A holder named after the part gets a "…Spawner" child. The spawner's prefab is an asset
		// named "RobotBoss_" plus the part name, for example "RobotBoss_eye".
		PrefabSpawner s = Child<PrefabSpawner>(name + "Spawner", Go(name, parent).transform);
		s.prefab = Prefab("RobotBoss_" + name);
		Anim(s.prefab, clips);
		Path(s.prefab.transform, rig);
		return s;
	}

	// prefabs/ObjectManager_Graphics: one pool of GraphicHelper prefabs for each graphic type.
	static Object GraphicsObjectManager()
	{
		GameObject go = Prefab("ObjectManager_Graphics");
		ObjectManager om = Get<ObjectManager>(go);
		// Enum.GetValues returns values in ascending order. The pools therefore follow the enum
		// values from Graphic up to, but not including, Graphic_MAX.
		ObjectType[] types = (ObjectType[])Enum.GetValues(typeof(ObjectType));
		System.Collections.Generic.List<ObjectTypePool> pools = new System.Collections.Generic.List<ObjectTypePool>();
		foreach (ObjectType type in types)
		{
			if (type < ObjectType.Graphic || type >= ObjectType.Graphic_MAX)
				continue;
			GameObject g = Prefab(type.ToString(), typeof(UIPanel), typeof(UIPanelAlpha));
			// The prefab's RailriderObject is given the graphic type, so it goes to the matching
			// pool.
			Get<RailriderObject>(g).objectType = type;
			GraphicHelper h;
			if (type == ObjectType.Graphic)
			{
				GraphicHelper_Credit c = Get<GraphicHelper_Credit>(g);
				c.header = Label("header", g.transform, "");
				c.body = Label("body", g.transform, "");
				h = c;
			}
			else if (type == ObjectType.Graphic_FuseCount)
			{
				GraphicHelper_FuseCount c = Get<GraphicHelper_FuseCount>(g);
				c.thisRunLabels = new[] { Label("thisRun", g.transform, "") };
				c.personalBestLabels = new[] { Label("personalBest", g.transform, "") };
				c.allTimeLabels = new[] { Label("allTime", g.transform, "") };
				h = c;
			}
			else
			{
				GraphicHelper_PlayerInfo c = Get<GraphicHelper_PlayerInfo>(g);
				c.labels = new[] { Label("label", g.transform, "") };
				// Score and distance fill in {0} only. Every other player-info type uses the
				// three-slot "#{0} {2} {1}" format.
				c.text = type == ObjectType.Graphic_PlayerScore ? "Best score {0}" : type == ObjectType.Graphic_PlayerDistance ? "Best distance {0}m" : "#{0} {2} {1}";
				h = c;
			}
			h.type = type;
			Fill(h, 0);
			// Chance 0 for every graphic pool.
			pools.Add(Pool(type, 0, g));
		}
		om.objectTypePools = pools.ToArray();
		// Graphic is the lowest value in the range, so pool 0 is the credits graphic. Its maxCount
		// of 1 allows one instance at a time.
		om.objectTypePools[0].pools[0].maxCount = 1;	// the credits: one graphic a credit
		return go;
	}
}
