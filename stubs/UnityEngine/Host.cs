// Stand-in for the Unity engine: the host API (not Unity's) and the world it runs: lifecycle, messages, frames, scene loads, cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	sealed class World
	{
		internal List<GameObject> objects = new List<GameObject>();
		internal List<Routine> routines = new List<Routine>();
		internal List<Invocation> invokes = new List<Invocation>();
		internal List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		internal List<Action> nextFrame = new List<Action>();
		internal Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal List<string> sceneNames = new List<string>();
		internal Dictionary<string, Func<Object>> prefabs = new Dictionary<string, Func<Object>>(StringComparer.OrdinalIgnoreCase);
		internal Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		internal List<AsyncOperation> loads = new List<AsyncOperation>();
		internal List<string> drawn = new List<string>(), shown = new List<string>(), java = new List<string>();
		internal string pending, level = "", guiClick;
		internal int levelIndex = -1, frames, quiet;
		internal bool building, quit, inFixed;
		internal float step, dt, time, real, scale = 1f, fixedStep = 0.02f, fixedAcc;
		/// <summary>
		/// Fixed seed, so each new world draws the same numbers in the same order, where Unity
		/// seeds its generator differently on each run.
		/// </summary>
		internal System.Random rng = new System.Random(12345);
		internal Dictionary<string, object> prefs;
		internal Vector3 mouse, lastMouse, hostMouse;
		internal bool held, was, hostHeld;
		internal int buttons, wasButtons, hostButtons;	// mouse buttons 1 and 2, one bit each
		internal HashSet<KeyCode> keys = new HashSet<KeyCode>(), hostKeys = new HashSet<KeyCode>();
	}

	public static class Host
	{
		internal static World w = new World();
		static Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static bool PayAnswersPaid;
		public static List<string> GuiTexts => w.shown;
		public static List<string> JavaCalls => w.java;
		public static bool QuitRequested => w.quit;
		public static GameObject CreatePrefab(string name) => new GameObject(name) { prefab = true };
		public static void SetMouse(Vector3 position, bool button0) { w.hostMouse = position; w.hostHeld = button0; }
		public static void SetMouseButton(int button, bool down) => w.hostButtons = down ? w.hostButtons | 1 << button : w.hostButtons & ~(1 << button);
		public static void PressKey(KeyCode key) => w.hostKeys.Add(key);
		public static void ClickGuiButton(string text) => w.guiClick = text;
		public static void Quit() => Application.Quit();
		public static void NextFrame(Action a) => w.nextFrame.Add(a);

		public static void RegisterScene(string name, Action build)
		{
			if (!w.scenes.ContainsKey(name)) w.sceneNames.Add(name);
			w.scenes[name] = build;
		}

		public static void RegisterPrefab(string path, Func<Object> make)
		{
			w.prefabs[path] = make;
			w.assets.Remove(path);
		}

		public static void LoadScene(string name)
		{
			Application.LoadLevel(name);
			if (w.pending != null) Load(false);
		}

		public static void Pause(bool paused)
		{
			SendAll("OnApplicationPause", paused, true);
			if (paused) PlayerPrefs.Save();
		}

		// Destroys every object and starts a new, empty world (prefs reloaded from RAILRIDER_PREFS at first use).
		public static void Reset()
		{
			foreach (GameObject o in w.objects.ToArray()) if ((object)o.tr.par == null) Kill(o);
			w = new World();
			PayAnswersPaid = false;
		}

		public static void Step(float dt)
		{
			w.frames++;
			w.step = dt;
			w.dt = dt * w.scale;
			w.time += w.dt;
			w.real += dt;
			Input.Advance();
			List<Action> next = w.nextFrame;
			w.nextFrame = new List<Action>();
			foreach (Action a in next) Guard(a);
			List<Component> all = Live();
			foreach (Component c in all) if (c.on && !c.started) { c.started = true; Call(c, "Start", null, false); }
			w.inFixed = true;
			// Runs every owed FixedUpdate however long dt is, where Unity caps the time fixed
			// steps may catch up by Time.maximumDeltaTime.
			for (w.fixedAcc += w.dt; w.fixedAcc >= w.fixedStep; w.fixedAcc -= w.fixedStep) Each(all, "FixedUpdate");
			w.inFixed = false;
			foreach (Component c in all) if (c.on && c.started) { Call(c, "Update", null, false); c.Tick(); }
			foreach (Invocation i in w.invokes.ToArray())
				if (i.at <= w.time && w.invokes.Contains(i))
				{
					w.invokes.Remove(i);
					if (!Call(i.owner, i.name, null, false)) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
				}
			foreach (Routine r in w.routines.ToArray()) if (!r.handle.done && r.Ready) r.Step();
			Each(all, "LateUpdate");
			w.drawn = new List<string>();
			// OnGUI runs once per frame here; Unity runs it for each GUI event, usually a layout
			// and a repaint pass every frame.
			foreach (Component c in all) if (c.on && c.started && (object)Pick(c.GetType(), "OnGUI", null, false) != null) { GUI.Begin(); Call(c, "OnGUI", null, false); }
			w.shown = w.drawn;
			foreach (KeyValuePair<Object, float> d in w.destroys.ToArray()) if (d.Value <= w.time) { w.destroys.Remove(d); Kill(d.Key); }
			if (w.pending != null) Load();
		}

		static void Each(List<Component> all, string message)
		{
			foreach (Component c in all) if (c.on && c.started) Call(c, message, null, false);
		}

		static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e) { Debug.LogError(e); }
		}

		static List<Component> Live()
		{
			w.objects.RemoveAll(o => o.destroyed);
			List<Component> all = new List<Component>();
			foreach (GameObject o in w.objects) if (o.live) all.AddRange(o.comps);
			return all;
		}

		// The first scene of a run gets no OnLevelWasLoaded, as in Unity.
		static void Load(bool announce = true)
		{
			string name = w.pending;
			w.pending = null;
			foreach (GameObject o in w.objects.ToArray())
				if (!o.destroyed && (object)o.tr.par == null && !o.prefab && !o.Tree().Exists(x => x.keep)) Kill(o);
			w.level = name;
			w.levelIndex = w.sceneNames.IndexOf(name);
			w.building = true;
			Guard(w.scenes[name]);
			w.building = false;
			foreach (GameObject o in w.objects.ToArray()) foreach (Component c in o.comps) c.held = false;
			foreach (GameObject o in w.objects.ToArray()) RefreshOne(o);
			// Async loads are marked done only here, at the end of the step that builds the scene,
			// where Unity's can take several frames.
			foreach (AsyncOperation op in w.loads) op.done = true;
			w.loads.Clear();
			if (announce) SendAll("OnLevelWasLoaded", w.levelIndex, true);
		}

		// ---- lifecycle: Awake once when first active, OnEnable/OnDisable on changes, coroutines stop on deactivation
		internal static void Refresh(GameObject g)
		{
			foreach (GameObject o in g.Tree()) RefreshOne(o);
		}

		static void RefreshOne(GameObject o)
		{
			if (!o.live) Stop(r => (object)r.owner.go == o);
			foreach (Component c in o.comps.ToArray()) Refresh(c);
		}

		internal static void Refresh(Component c)
		{
			if (c.held || w.quiet > 0 || c.destroyed) return;
			if (!c.go.live)
			{
				if (c.on) { c.on = false; Enable(c, false); }
				return;
			}
			if (!c.awoken)
			{
				c.awoken = true;
				Call(c, "Awake", null, false);
				if (c.destroyed || !c.go.live) return;
			}
			bool on = !(c is Behaviour b) || b.enabledFlag;
			if (on != c.on) { c.on = on; Enable(c, on); }
		}

		static void Enable(Component c, bool on)
		{
			if (c is MonoBehaviour) Call(c, on ? "OnEnable" : "OnDisable", null, false);
			else c.Live(on);
		}

		internal static void Stop(Predicate<Routine> which)
		{
			foreach (Routine r in w.routines.FindAll(which)) r.handle.done = true;
			w.routines.RemoveAll(which);
		}

		internal static void Kill(Object o)
		{
			// Destroying a Transform is silently ignored; Unity refuses it as well but logs an
			// error.
			if (Object.Dead(o) || o is Transform) return;
			if (o is GameObject g)
			{
				List<GameObject> tree = g.Tree();
				foreach (GameObject x in tree) foreach (Component c in x.comps.ToArray()) Quit(c);
				if ((object)g.tr.par != null) g.tr.par.kids.Remove(g.tr);
				foreach (GameObject x in tree) { x.destroyed = true; x.comps.ForEach(c => c.destroyed = true); }
			}
			else if (o is Component c)
			{
				Quit(c);
				c.go.comps.Remove(c);
				c.destroyed = true;
			}
			else o.destroyed = true;
		}

		static void Quit(Component c)
		{
			if (c.on) { c.on = false; Enable(c, false); }
			if (c.awoken) Call(c, "OnDestroy", null, false);
			w.invokes.RemoveAll(i => (object)i.owner == c);
			Stop(r => (object)r.owner == c);
		}

		// ---- messages by name: the most derived declaration, any access, with or without the parameter
		internal static MethodInfo Pick(Type t, string name, object arg, bool hasArg)
		{
			MethodInfo[] ms;
			if (!methods.TryGetValue((t, name), out ms))
			{
				ms = new MethodInfo[0];
				for (Type k = t; ms.Length == 0 && k != null && k != typeof(MonoBehaviour); k = k.BaseType)
					ms = Array.FindAll(k.GetMethods(All), m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition);
				methods[(t, name)] = ms;
			}
			if (ms.Length < 2) return ms.Length > 0 ? ms[0] : null;
			return Array.Find(ms, m => hasArg && m.GetParameters().Length == 1 && (arg == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
				?? Array.Find(ms, m => m.GetParameters().Length == 0) ?? ms[0];
		}

		internal static object Run(Component c, MethodInfo m, object arg, bool hasArg)
		{
			ParameterInfo[] ps = m.GetParameters();
			Type pt = ps.Length > 0 ? ps[0].ParameterType : null;
			// A missing argument becomes null or the parameter type's default value, where Unity
			// logs that the function requires a parameter and skips the call.
			object[] args = ps.Length == 0 ? null : new[] { hasArg ? arg : pt.IsValueType ? Activator.CreateInstance(pt) : null };
			try { return m.Invoke(c, args); }
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
			catch (ArgumentException e) { Debug.LogError(m.DeclaringType.Name + "." + m.Name + ": " + e.Message); }
			return null;
		}

		internal static bool Call(Component c, string name, object arg, bool hasArg)
		{
			MethodInfo m = c is MonoBehaviour ? Pick(c.GetType(), name, arg, hasArg) : null;
			if ((object)m == null) return false;
			if (Run(c, m, arg, hasArg) is IEnumerator e) ((MonoBehaviour)c).StartCoroutine(e);
			return true;
		}

		internal static void Message(GameObject g, string name, object arg, bool hasArg, SendMessageOptions options, bool down)
		{
			bool got = false;
			foreach (GameObject o in down ? g.Tree() : new List<GameObject> { g })
				if (o.live) foreach (Component c in o.comps.ToArray()) if (!c.destroyed) got |= Call(c, name, arg, hasArg);
			if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		internal static void SendAll(string name, object arg, bool hasArg)
		{
			foreach (Component c in Live()) if (!c.destroyed) Call(c, name, arg, hasArg);
		}

		// ---- Instantiate: the hierarchy with its components, serialized fields copied, references inside remapped
		internal static Object Clone(Object original, Vector3? pos, Quaternion rot)
		{
			GameObject src = original is Component k ? k.go : original as GameObject;
			if ((object)src == null)
			{
				Object copy = original is Material mat ? new Material(mat) : original.Copy();
				copy.objName = original.objName + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>();
			w.quiet++;
			GameObject root = Dup(src, map);
			foreach (KeyValuePair<object, object> p in map)
				if (p.Key is Component c && !(c is Transform)) CopyFields(c, (Component)p.Value, map);
			w.quiet--;
			root.objName = src.objName + "(Clone)";
			root.tr.lp = pos ?? src.tr.position;
			root.tr.lr = pos.HasValue ? rot : src.tr.rotation;
			Refresh(root);
			return original is Component ? (Object)map[original] : root;
		}

		static GameObject Dup(GameObject s, Dictionary<object, object> map)
		{
			GameObject g = new GameObject(s.objName) { tag = s.tag, layer = s.layer, self = s.self };
			map[s] = g;
			map[s.tr] = g.tr;
			g.tr.lp = s.tr.lp;
			g.tr.lr = s.tr.lr;
			g.tr.ls = s.tr.ls;
			foreach (Component c in s.comps)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(n);
				map[c] = n;
			}
			foreach (Transform t in s.tr.kids)
			{
				GameObject kid = Dup(t.go, map);
				kid.tr.par = g.tr;
				g.tr.kids.Add(kid.tr);
			}
			return g;
		}

		static void CopyFields(Component s, Component d, Dictionary<object, object> map)
		{
			bool engine = s.GetType().Assembly == typeof(Object).Assembly;
			for (Type t = s.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(All))
					if (engine || Serialized(f)) f.SetValue(d, Copy(f.GetValue(s), map, 0));
			if (s is Behaviour b) ((Behaviour)d).enabledFlag = b.enabledFlag;
			d.Cloned();
		}

		static bool Serialized(FieldInfo f) => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Storable(f.FieldType);

		static bool Storable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && Leaf(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Leaf(t.GetGenericArguments()[0]);
			return Leaf(t);
		}

		static bool Leaf(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
			|| t.IsValueType && t.Assembly == typeof(Object).Assembly
			|| t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType && !t.IsArray && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;

		static object Copy(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Object o) return map.TryGetValue(o, out object n) ? n : o;
			Type t = v.GetType();
			if (v is Array a)
			{
				Array b = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) b.SetValue(Copy(a.GetValue(i), map, depth), i);
				return b;
			}
			if (v is IList l && t.IsGenericType)
			{
				IList m = (IList)Activator.CreateInstance(t);
				foreach (object x in l) m.Add(Copy(x, map, depth));
				return m;
			}
			if (depth > 7) return null;
			object c = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			bool engine = t.Assembly == typeof(Object).Assembly;
			for (; t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(All))
					if (engine || Serialized(f)) f.SetValue(c, Copy(f.GetValue(v), map, depth + 1));
			return c;
		}
	}
}
