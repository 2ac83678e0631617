// The start: registers the scenes and the Resources prefabs, and the helpers that build blank placeholder objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class Scenes
{
	/// <summary>
	/// The "load_" and plain names share the same builders, and "empty" builds nothing. Prefabs are
	/// built on demand from the given Resources path.
	/// </summary>
	public static void Register()
	{
		Host.RegisterScene("load_startup", Startup);
		Host.RegisterScene("startup", Startup);
		Host.RegisterScene("empty", () => { });
		Host.RegisterScene("load_default", Default);
		Host.RegisterScene("default", Default);
		Host.RegisterScene("menu_scene", Menu);
		Host.RegisterScene("level01", Level);
		Host.RegisterScene("credits", Credits);
		Host.RegisterScene("trailer", Trailer);
		// The DefinitionManager prefab has its empty fields filled two levels deep.
		Host.RegisterPrefab("prefabs/DefinitionManager", () => Filled<DefinitionManager>(Host.CreatePrefab("DefinitionManager")).gameObject);
		Host.RegisterPrefab("prefabs/MaterialModManager", () => Host.CreatePrefab("MaterialModManager").AddComponent<MaterialModManager>().gameObject);
		Host.RegisterPrefab("prefabs/ObjectManager_Graphics", GraphicsObjectManager);
	}

	static void Default()
	{
		new GameObject("RailriderInitializer").AddComponent<RailriderInitializer>();
	}

	// ---- objects

	static readonly Assembly game = typeof(Railrider).Assembly;
	/// <summary>
	/// Open generic GetComponent&lt;T&gt; and AddComponent&lt;T&gt; methods, closed for each
	/// requested type in Get.
	/// </summary>
	static readonly MethodInfo getM = typeof(GameObject).GetMethod("GetComponent", Type.EmptyTypes);
	static readonly MethodInfo addM = typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes);

	// A child of parent (an asset when parent is one), with the given components.
	public static GameObject Go(string name, Transform parent, params Type[] comps)
	{
		// Without a parent, the object stays at the root.
		GameObject go = new GameObject(name);
		if (parent)
			go.transform.parent = parent;
		foreach (Type t in comps)
			Get(go, t);
		return go;
	}

	public static GameObject Prefab(string name, params Type[] comps)
	{
		GameObject go = Host.CreatePrefab(name);
		foreach (Type t in comps)
			Get(go, t);
		return go;
	}

	// The component of type t on go, added when missing.
	public static Component Get(GameObject go, Type t)
	{
		// Calling this twice returns the same component rather than adding a second one. An
		// AudioSettingsController always gets an AudioSource first.
		Component c = (Component)getM.MakeGenericMethod(t).Invoke(go, null);
		if (c)
			return c;
		if (t == typeof(AudioSettingsController))
			Get(go, typeof(AudioSource));
		return (Component)addM.MakeGenericMethod(t).Invoke(go, null);
	}

	public static T Get<T>(GameObject go) where T : Component
	{
		return (T)Get(go, typeof(T));
	}

	public static T Filled<T>(GameObject go, int depth = 2) where T : Component
	{
		T c = Get<T>(go);
		Fill(c, depth);
		return c;
	}

	public static T Child<T>(string name, Transform parent) where T : Component
	{
		return Get<T>(Go(name, parent));
	}

	public static UILabel Label(string name, Transform parent, string text)
	{
		UILabel l = Child<UILabel>(name, parent);
		l.text = text;
		return l;
	}

	// An NGUI button: collider, background sprite (first child) and caption; sends fn to target when given.
	public static GameObject Button(string name, Transform parent, GameObject target = null, string fn = null)
	{
		// The caption label shows the button's own name. Without a target, the button sends
		// nothing.
		GameObject b = Go(name, parent, typeof(BoxCollider));
		Go("Background", b.transform, typeof(UISprite));
		Label("Label", b.transform, name);
		if (target)
		{
			UIButtonMessage m = b.AddComponent<UIButtonMessage>();
			m.target = target;
			m.functionName = fn;
		}
		return b;
	}

	public static T[] Many<T>(string name, Transform parent, int count) where T : Component
	{
		T[] a = new T[count];
		for (int i = 0; i < count; i++)
			a[i] = Child<T>(name + i, parent);
		return a;
	}

	public static GameObject[] Many(string name, Transform parent, int count, params Type[] comps)
	{
		GameObject[] a = new GameObject[count];
		for (int i = 0; i < count; i++)
			a[i] = Go(name + i, parent, comps);
		return a;
	}

	public static GameObject[] Prefabs(string name, int count, params Type[] comps)
	{
		GameObject[] a = new GameObject[count];
		for (int i = 0; i < count; i++)
			a[i] = Sound(Prefab(name + i, comps));
		return a;
	}

	// Sound prefabs carry an AudioSource with its AudioSettingsController; a one-second clip plays on spawn, then the instance goes back to its pool.
	static GameObject Sound(GameObject go)
	{
		// The (?i) makes all three alternatives case-insensitive. "bravo" therefore matches and is
		// set up, but the case-sensitive EndsWith gives it Effect rather than VO.
		if (Regex.IsMatch(go.name, "(?i)^sound|^radio|VO$"))
		{
			AudioSettingsController a = Get<AudioSettingsController>(go);
			a.audioType = go.name.EndsWith("VO") ? AudioType.VO : AudioType.Effect;
			a.playOnAwake = true;
			a.audio.clip = new AudioClip { length = 1f };
			Get<DisableOnAudioSourceNotPlaying>(go);
		}
		return go;
	}

	public static Material Mat(string name)
	{
		// Created through a non-public constructor, which Activator allows when its nonPublic flag
		// is true.
		Material m = (Material)Activator.CreateInstance(typeof(Material), true);
		m.name = name;
		return m;
	}

	public static Material[] Mats(string name, int count)
	{
		Material[] a = new Material[count];
		for (int i = 0; i < count; i++)
			a[i] = Mat(name + i);
		return a;
	}

	// Nested children along a path a/b/c; returns the last.
	public static Transform Path(Transform root, string path)
	{
		foreach (string part in path.Split('/'))
		{
			// Children that already exist are reused. Two paths starting with rig_ROOT share one
			// rig_ROOT.
			Transform next = root.FindChild(part);
			root = next ? next : Go(part, root).transform;
		}
		return root;
	}

	public static Animation Anim(GameObject go, params string[] clips)
	{
		Animation a = Get<Animation>(go);
		foreach (string clip in clips)
			a.AddClip(new AnimationClip { length = 1f }, clip);
		return a;
	}

	public static T Tween<T>(GameObject go, GameObject receiver, string fn, int group = 0) where T : UITweener
	{
		// AddComponent always adds a new tween, so one object can carry several, as the credits
		// fader does with groups 1 and 2.
		T t = go.AddComponent<T>();
		t.eventReceiver = receiver;
		t.callWhenFinished = fn;
		t.tweenGroup = group;
		return t;
	}

	// ---- the Inspector: empty serialized fields get blank objects named after the field

	// Prefab fields (the code instantiates or spawns them) become assets.
	static readonly Regex prefabField = new Regex("(?i)prefab|^sound|pool$|fx$|effects$|^commander(VO|Icons)$|^model(Regular|Heavy)$|collider$|^iapStoreItem$|^iapIconsObj$|^phoenixOrbReduction$");
	/// <summary>
	/// Matches names ending in "button" or "toggle", or exactly "yes" or "no".
	/// </summary>
	static readonly Regex buttonField = new Regex("(?i)(button|toggle)$|^(yes|no)$");
	/// <summary>
	/// Fields with these names are never filled.
	/// </summary>
	static readonly HashSet<string> leave = new HashSet<string> { "transformer", "attachments", "extraObjectPrefab", "specificCamera", "hudCamera", "scoreTracker" };
	// GameObject fields whose component the code takes with GetComponent.
	static readonly Dictionary<string, Type> kinds = Kinds(
		typeof(UILabel), "hudMultiplier hudMaxMultiplier hudMaxMultiplierShadow hudCoinCount hudMeterCount hudOrbCount hudPointCount hudMissionStatusLabel hudMissionObjectiveLabel hudCommanderText currentScore personalBestScore meterCount coinCount destroyedCount orbCount commanderDialogueLabel",
		typeof(UISlider), "hudRecoveryBarLeft hudRecoveryBarMiddle hudRecoveryBarRight hudWeaponTimer hudWeaponTimerIcon magnetTimerPrefab uberTimerPrefab abilityTimerPrefab",
		typeof(UIGrid), "missionListObj coinList orbList gadgetList",
		typeof(TweenPosition), "pauseMissionsObj",
		typeof(UICheckbox), "musicToggle sfxToggle voToggle",
		typeof(UIPanel), "coinClippingPanel orbClippingPanel gadgetsClippingPanel");

	/// <summary>
	/// Arguments alternate between a type and a space-separated list of names. A name listed twice
	/// keeps the later type.
	/// </summary>
	static Dictionary<string, Type> Kinds(params object[] pairs)
	{
		Dictionary<string, Type> d = new Dictionary<string, Type>();
		for (int i = 0; i < pairs.Length; i += 2)
		{
			foreach (string name in ((string)pairs[i + 1]).Split(' '))
				d[name] = (Type)pairs[i];
		}
		return d;
	}

	// Singletons and references the code finds or sets itself are not made.
	static bool Made(Type t)
	{
		// Component fields of excluded types stay null.
		return !t.IsAbstract && !typeof(RailriderBase).IsAssignableFrom(t) && t != typeof(Railrider) && t != typeof(RailriderHUD)
			&& t != typeof(RailriderShop) && t != typeof(SplosionScene) && t != typeof(MenuCamera) && t != typeof(ReadyScreen_Background)
			&& t != typeof(DialogueController) && t != typeof(GraphicManager) && t != typeof(PrefabManager) && t != typeof(UICamera) && t != typeof(UIRoot);
	}

	static bool Serial(Type t)
	{
		// Decides which element types get empty arrays or lists. For example, an int[] becomes a
		// length-0 array, while arrays of other types stay null.
		return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
			|| t.IsValueType && t.Namespace == "UnityEngine" || t.IsSerializable && t.Assembly == game;
	}

	public static void Fill(Component c, int depth = 2)
	{
		FillObject(c, c.transform, depth);
	}

	static void FillObject(object o, Transform parent, int depth)
	{
		// Walks from the runtime type up through its base types while they belong to the game
		// assembly. DeclaredOnly makes each field seen once.
		for (Type type = o.GetType(); type != null && type.Assembly == game; type = type.BaseType)
		{
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				// Only fields that Unity would serialize and show are considered. Non-serialized,
				// readonly, hidden and left-alone fields are skipped, as are non-public fields
				// without SerializeField.
				if (f.IsNotSerialized || f.IsInitOnly || !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)
					|| f.IsDefined(typeof(HideInInspector), false) || leave.Contains(f.Name))
					continue;
				Type ft = f.FieldType;
				object v = f.GetValue(o);
				// Null strings become empty strings. Any other field that already has a value is
				// left as it is.
				if (ft == typeof(string))
				{
					if (v == null)
						f.SetValue(o, "");
				}
				else if (v != null)
				{
				}
				else if (ft.IsArray)
				{
					if (Serial(ft.GetElementType()))
						f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
				}
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
				{
					if (Serial(ft.GetGenericArguments()[0]))
						f.SetValue(o, Activator.CreateInstance(ft));
				}
				else if (ft == typeof(GameObject) || ft == typeof(Transform) || typeof(Component).IsAssignableFrom(ft) && Made(ft))
				{
					// Non-prefab names become a button or a plain child under parent. Prefab names
					// become a projectile prefab when the name contains "projectile", and
					// otherwise a prefab passed through Sound. For example, "explosionFx" becomes
					// an asset.
					GameObject go = !prefabField.IsMatch(f.Name) ? (buttonField.IsMatch(f.Name) ? Button(f.Name, parent) : Go(f.Name, parent))
						: f.Name.ToLower().Contains("projectile") ? ProjectilePrefab(f.Name) : Sound(Prefab(f.Name));
					Type kind;
					if (ft == typeof(GameObject) && kinds.TryGetValue(f.Name, out kind))
						Get(go, kind);
					// A GameObject field stores the object itself, a Transform field its
					// transform, and a component field the component, which Get adds.
					Component val = ft == typeof(GameObject) ? null : ft == typeof(Transform) ? go.transform : Get(go, ft);
					f.SetValue(o, val == null ? go : (object)val);
					// Recursion reaches only game-assembly components and lowers the depth each
					// time, so depth 0 stops it.
					if (val != null && depth > 0 && ft.Assembly == game)
						FillObject(val, go.transform, depth - 1);
				}
				else if (ft.IsClass && ft.Namespace == "UnityEngine" && !typeof(Object).IsAssignableFrom(ft))
				{
					// AnimationCurve, GUIStyle: serialized, never null
					ConstructorInfo ctor = Array.Find(ft.GetConstructors(), k => k.GetParameters().Length == 0 || k.GetParameters().Length == 1 && k.GetParameters()[0].ParameterType.IsArray);
					if (ctor != null)
						f.SetValue(o, ctor.Invoke(ctor.GetParameters().Length == 0 ? null : new object[] { Array.CreateInstance(ctor.GetParameters()[0].ParameterType.GetElementType(), 0) }));
				}
				else if (ft.IsClass && ft.IsSerializable && ft.Assembly == game && ft.GetConstructor(Type.EmptyTypes) != null)
				{
					// A nested serializable class is filled at the same depth, and its objects are
					// placed under the same parent.
					v = Activator.CreateInstance(ft);
					f.SetValue(o, v);
					FillObject(v, parent, depth);
				}
			}
		}
	}

	// Elements of a serializable class array, each under its own object (its ParentObject when it has one).
	public static T[] Items<T>(string name, Transform parent, int count) where T : new()
	{
		// Each element gets its own holder named name plus index. Its ParentObject field, when
		// present, is set to that holder before the element's fields are filled one level deep.
		T[] a = new T[count];
		for (int i = 0; i < count; i++)
		{
			a[i] = new T();
			GameObject holder = Go(name + i, parent);
			FieldInfo p = typeof(T).GetField("ParentObject");
			if (p != null)
				p.SetValue(a[i], holder);
			FillObject(a[i], holder.transform, 1);
		}
		return a;
	}
}
