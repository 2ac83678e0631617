// Stand-in for the Unity engine: placeholder components and assets that keep their state (no rendering, no sound); Camera projection is real.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] mats = new Material[0];
		bool own;

		// Reading material(s) gives this renderer's own instances, as in Unity.
		void Own()
		{
			if (own) return;
			own = true;
			mats = Array.ConvertAll(mats, m => m ? new Material(m) : null);
		}

		public Material material { get { Own(); return mats.Length > 0 ? mats[0] : null; } set { mats = new[] { value }; own = false; } }
		public Material[] materials { get { Own(); return (Material[])mats.Clone(); } set { mats = (Material[])value.Clone(); own = false; } }
		internal override void Cloned() => own = false;
	}

	public class SkinnedMeshRenderer : Renderer { }

	public sealed class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals;
		public Vector2[] uv;
		public int[] triangles;
		public void RecalculateBounds() { }
	}

	public class Material : Object
	{
		Dictionary<string, object> props = new Dictionary<string, object> { { "_Color", Color.white } };
		public Vector2 mainTextureOffset;

		public Material() { }
		internal Material(Material source) { objName = source.objName; props = new Dictionary<string, object>(source.props); }
		T Get<T>(string n, T d) => props.TryGetValue(n, out object v) && v is T t ? t : d;
		public void SetColor(string propertyName, Color color) => props[propertyName] = color;
		public Color GetColor(string propertyName) => Get(propertyName, new Color(0f, 0f, 0f, 0f));
		public void SetFloat(string propertyName, float value) => props[propertyName] = value;
		public float GetFloat(string propertyName) => Get(propertyName, 0f);
		public void SetTexture(string propertyName, Texture texture) => props[propertyName] = texture;
		/// <summary>
		/// True only for _Color and for properties set on this material, where Unity answers from
		/// the shader's declared properties.
		/// </summary>
		public bool HasProperty(string propertyName) => props.ContainsKey(propertyName);
	}

	public class Texture : Object
	{
		/// <summary>
		/// Every texture reports 64 by 64 pixels, where a Unity texture reports the size of its
		/// image.
		/// </summary>
		internal int w = 64, h = 64;
		public int width => w;
		public int height => h;
	}

	public sealed class Texture2D : Texture
	{
		internal Texture2D() { }
	}

	public sealed class Camera : Behaviour
	{
		/// <summary>
		/// The near plane is fixed at Unity's default of 0.3 and, unlike Unity's nearClipPlane,
		/// cannot be changed; ScreenPointToRay starts its rays on it.
		/// </summary>
		const float near = 0.3f;
		public float fov = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public Color backgroundColor;

		// The first enabled camera tagged "MainCamera" on an active object.
		public static Camera main
		{
			get
			{
				foreach (GameObject g in Host.w.objects)
					if (g.tag == "MainCamera" && g.live)
					{
						Camera c = g.GetComponent<Camera>();
						if ((object)c != null && c.enabledFlag) return c;
					}
				return null;
			}
		}

		/// <summary>
		/// Unity's current is the camera rendering at that moment; here it is main at all times.
		/// </summary>
		public static Camera current => main;
		public static Camera mainCamera => main;

		// Half the view's width and height at distance z.
		Vector2 Half(float z)
		{
			float h = orthographic ? orthographicSize : z * (float)Math.Tan(fov * Mathf.Deg2Rad * 0.5f);
			return new Vector2(h * Screen.width / Screen.height, h);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 h = Half(v.z);
			return new Vector3(0.5f + 0.5f * v.x / h.x, 0.5f + 0.5f * v.y / h.y, v.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector2 h = Half(position.z);
			return transform.position + transform.rotation * new Vector3((position.x * 2f - 1f) * h.x, (position.y * 2f - 1f) * h.y, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
		public Vector3 ViewportToScreenPoint(Vector3 position) => new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
		public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));
		public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 v = ScreenToViewportPoint(position), a = ViewportToWorldPoint(new Vector3(v.x, v.y, near)), b = ViewportToWorldPoint(new Vector3(v.x, v.y, near + 1f));
			return new Ray { origin = a, direction = (b - a).normalized };
		}
	}

	public sealed class Light : Behaviour { }

	public sealed class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> states = new List<AnimationState>();
		AnimationClip defaultClip;

		public AnimationClip clip { get { return defaultClip; } set { defaultClip = value; } }
		public AnimationState this[string name] => states.Find(s => s.name == name);
		public IEnumerator GetEnumerator() => states.ToArray().GetEnumerator();

		public AnimationClip GetClip(string name)
		{
			AnimationState s = this[name];
			return s ? s.clip : null;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = this[newName];
			if (!s) states.Add(s = new AnimationState { name = newName });
			s.clip = clip;
		}

		public bool Play()
		{
			if (!defaultClip) return false;
			if (!this[defaultClip.name]) AddClip(defaultClip, defaultClip.name);
			return Play(defaultClip.name);
		}

		public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);

		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = this[animation];
			if (!s) return false;
			foreach (AnimationState o in states) if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) o.Stop();
			Blend(animation);
			return true;
		}

		/// <summary>
		/// Switches at once to full weight, where Unity fades the animation in over time.
		/// </summary>
		public void CrossFade(string animation) => Play(animation);
		public void Blend(string animation) => Blend(animation, 1f);

		public void Blend(string animation, float targetWeight)
		{
			AnimationState s = this[animation];
			if (!s) return;
			if (!s.enabled) s.time = 0f;
			s.enabled = true;
			s.weight = targetWeight;
		}

		public void Stop(string name)
		{
			AnimationState s = this[name];
			if (s) s.Stop();
		}

		public void Rewind() => states.ForEach(s => s.time = 0f);

		public void Rewind(string name)
		{
			AnimationState s = this[name];
			if (s) s.time = 0f;
		}

		internal override void Tick()
		{
			foreach (AnimationState s in states)
			{
				if (!s.enabled) continue;
				s.time += Time.deltaTime * s.speed;
				// There is no wrap mode: every state stops on reaching its clip's length, while
				// Unity can loop or clamp a clip.
				if (s.time >= s.length) s.Stop();
			}
		}
	}

	public sealed class AnimationState : TrackedReference
	{
		internal AnimationClip clip;
		internal float time, speed = 1f;
		public bool enabled;
		public float weight;
		public int layer;
		public string name { get; internal set; }
		internal float length => clip ? clip.length : 0f;

		internal void Stop()
		{
			enabled = false;
			time = 0f;
		}
	}

	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	public class Motion : Object { }

	public sealed class AnimationClip : Motion
	{
		public float length { get; set; }
	}

	public sealed class AudioSource : Behaviour
	{
		float vol = 1f, at;
		bool playing;
		public AudioClip clip;
		public float pitch = 1f;
		public bool playOnAwake = true;

		public float volume { get { return vol; } set { vol = Mathf.Clamp01(value); } }
		public int timeSamples { get { return (int)(at * AudioClip.frequency); } set { at = value / (float)AudioClip.frequency; } }
		public bool isPlaying => playing;
		public void Play() => playing = on && clip;

		public void Stop()
		{
			playing = false;
			at = 0f;
		}

		internal override void Live(bool on)
		{
			if (!on) Stop();
			else if (playOnAwake && clip) Play();
		}

		// Plays in real time (pitch scales it) and stops at the clip's end.
		internal override void Tick()
		{
			if (!playing) return;
			if (!clip) { Stop(); return; }
			at += Host.w.step * Math.Abs(pitch);
			if (at < clip.length) return;
			Stop();
		}
	}

	public sealed class AudioClip : Object
	{
		internal const int frequency = 44100;
		public float length { get; set; }
		public int samples => (int)(length * frequency);
	}

	public sealed class ParticleSystem : Component
	{
		/// <summary>
		/// All four do nothing and no particles ever exist, unlike Unity.
		/// </summary>
		public void Play() { }
		public void Stop() { }
		public void Clear() { }
		public void Emit(int count) { }
	}

	public sealed class RenderSettings : Object
	{
		public static bool fog;
		public static FogMode fogMode;
		public static Color fogColor;
		public static float fogDensity;
		public static float fogStartDistance;
		public static float fogEndDistance;
		public static Color ambientLight;
	}

	public enum FogMode
	{
		Linear = 1
	}

	public sealed class Gizmos
	{
		public static Color color { set { } }
		public static Matrix4x4 matrix { set { } }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
	}
}
