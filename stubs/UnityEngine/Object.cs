// Stand-in for the Unity engine: Object, Component, Behaviour, GameObject, Instantiate/Destroy/Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal string objName;
		internal bool destroyed;

		public string name
		{
			get { Component c = this as Component; return (object)c != null ? c.go.objName : objName; }
			set { Component c = this as Component; if ((object)c != null) c.go.objName = value; else objName = value; }
		}

		internal static bool Dead(Object o) => (object)o == null || o.destroyed;
		public static implicit operator bool(Object exists) => !Dead(exists);
		public static bool operator ==(Object x, Object y) => Dead(x) ? Dead(y) : !Dead(y) && (object)x == (object)y;
		public static bool operator !=(Object x, Object y) => !(x == y);
		public override bool Equals(object o) => base.Equals(o);
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().Name + ")";

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t) { if (obj) Host.w.destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
		public static void DestroyImmediate(Object obj) => Host.Kill(obj);

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target is Component c ? c.go : target as GameObject;
			if ((object)g != null) g.keep = true;
		}

		public static Object Instantiate(Object original) => Host.Clone(original, null, Quaternion.identity);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Host.Clone(original, position, rotation);
		internal Object Copy() => (Object)MemberwiseClone();

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject o in Host.w.objects)
			{
				if (!o.live) continue;
				if (type.IsInstanceOfType(o)) found.Add(o);
				foreach (Component c in o.comps) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			Array a = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) a.SetValue(found[i], i);
			return (Object[])a;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool held, awoken, on, started;

		public Transform transform => go.tr;
		public GameObject gameObject => go;
		public Camera camera => go.camera;
		public Animation animation => go.GetComponent<Animation>();
		public Renderer renderer => go.renderer;
		public AudioSource audio => go.GetComponent<AudioSource>();
		public Collider collider => go.collider;
		public T GetComponent<T>() where T : Component => go.GetComponent<T>();
		public Component GetComponent(string type) => go.comps.Find(c => c.GetType().Name == type);
		public T GetComponentInChildren<T>() where T : Component => go.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() where T : Component => go.GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component => go.GetComponentsInChildren<T>(includeInactive);
		public T[] GetComponents<T>() where T : Component => go.GetComponents<T>();
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => go.BroadcastMessage(methodName, parameter, options);

		internal virtual void Live(bool on) { }
		internal virtual void Tick() { }
		internal virtual void Cloned() { }
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;

		public bool enabled
		{
			get { return enabledFlag; }
			set { if (enabledFlag != value) { enabledFlag = value; Host.Refresh(this); } }
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public sealed class GameObject : Object
	{
		internal Transform tr;
		internal List<Component> comps = new List<Component>();
		internal bool self = true, keep, prefab;
		/// <summary>
		/// Any string is accepted here, while Unity's tag setter throws for a tag that is not
		/// defined in the project.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// There is no range check here, while Unity logs an error when a layer outside 0 to 31 is
		/// set.
		/// </summary>
		public int layer;

		public GameObject(string name)
		{
			objName = name;
			Host.w.objects.Add(this);
			Attach(tr = new Transform());
		}

		internal void Attach(Component c)
		{
			c.go = this;
			c.held = Host.w.building;
			comps.Add(c);
		}

		public Transform transform => tr;
		public GameObject gameObject => this;
		internal bool activeInHierarchy => self && ((object)tr.par == null || tr.par.go.activeInHierarchy);
		internal bool live => !destroyed && activeInHierarchy && !tr.root.go.prefab;
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public Camera camera => GetComponent<Camera>();
		public Renderer renderer => GetComponent<Renderer>();
		public Collider collider => GetComponent<Collider>();

		public void SetActive(bool value)
		{
			if (self == value) return;
			self = value;
			Host.Refresh(this);
		}

		public void SetActiveRecursively(bool state)
		{
			foreach (GameObject g in Tree()) g.self = state;
			Host.Refresh(this);
		}

		internal List<GameObject> Tree()
		{
			List<GameObject> all = new List<GameObject> { this };
			for (int i = 0; i < all.Count; i++) foreach (Transform k in all[i].tr.kids) all.Add(k.go);
			return all;
		}

		List<Component> Gather(Type t, bool deep, bool inactive)
		{
			List<Component> found = new List<Component>();
			foreach (GameObject g in deep ? Tree() : new List<GameObject> { this })
				if (inactive || g.activeInHierarchy) found.AddRange(g.comps.FindAll(c => t.IsInstanceOfType(c)));
			return found;
		}

		static T[] Arr<T>(List<Component> l) => l.ConvertAll(c => (T)(object)c).ToArray();
		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
		public Component GetComponent(Type type) => comps.Find(c => type.IsInstanceOfType(c));
		public T GetComponentInChildren<T>() where T : Component { List<Component> l = Gather(typeof(T), true, false); return l.Count > 0 ? (T)l[0] : null; }
		public T[] GetComponents<T>() where T : Component => Arr<T>(Gather(typeof(T), false, true));
		public T[] GetComponentsInChildren<T>() where T : Component => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component => Arr<T>(Gather(typeof(T), true, includeInactive));
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if ((object)GetComponent(r.type) == null) AddComponent(r.type);
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			Host.Refresh(c);
			return c;
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options) => Host.Message(this, methodName, value, true, options, false);
		public void SendMessage(string methodName, SendMessageOptions options) => Host.Message(this, methodName, null, false, options, false);
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => Host.Message(this, methodName, parameter, true, options, true);

		public static GameObject Find(string name)
		{
			string[] path = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject o in Host.w.objects)
			{
				if (!o.live || o.objName != path[0] || (name.StartsWith("/") && (object)o.tr.par != null)) continue;
				Transform t = path.Length > 1 ? o.tr.Find(path[1]) : o.tr;
				if (t && t.go.live) return t.go;
			}
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives null here, unlike Unity, which throws. The first live
		/// object in Host's object list with that tag is returned.
		/// </summary>
		public static GameObject FindWithTag(string tag) => Host.w.objects.Find(o => o.live && o.tag == tag);
	}

	public class TrackedReference
	{
		public static implicit operator bool(TrackedReference exists) => (object)exists != null;
		/// <summary>
		/// This stub compares plain references, whereas Unity compares the underlying native
		/// pointers.
		/// </summary>
		public static bool operator ==(TrackedReference x, TrackedReference y) => (object)x == (object)y;
		public static bool operator !=(TrackedReference x, TrackedReference y) => (object)x != (object)y;
		public override bool Equals(object o) => base.Equals(o);
		public override int GetHashCode() => base.GetHashCode();
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type type;
		public RequireComponent(Type requiredComponent) { type = requiredComponent; }
	}
}
