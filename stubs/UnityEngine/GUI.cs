// Stand-in for the Unity engine: immediate-mode GUI that records what OnGUI draws (Host.GuiTexts) and answers clicks; blank skins.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class ScriptableObject : Object { }

	// A blank skin: styles are made on demand per name and kept; their backgrounds are blank 64x64 textures.
	public sealed class GUISkin : ScriptableObject
	{
		Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();
		GUIStyle[] custom;

		public GUIStyle horizontalSlider => GetStyle("horizontalslider");

		public GUIStyle[] customStyles
		{
			get
			{
				if (custom == null)
				{
					// Always 64 custom styles, named custom0 to custom63, where a Unity skin has
					// as many as its asset defines.
					custom = new GUIStyle[64];
					for (int i = 0; i < custom.Length; i++) custom[i] = GetStyle("custom" + i);
				}
				return custom;
			}
		}

		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle s;
			if (!styles.TryGetValue(styleName, out s)) styles[styleName] = s = new GUIStyle();
			return s;
		}
	}

	[Serializable]
	public sealed class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public RectOffset padding = new RectOffset();
		public float fixedWidth;
		public static implicit operator GUIStyle(string str) => GUI.skin.GetStyle(str);
	}

	[Serializable]
	public sealed class GUIStyleState
	{
		public Texture2D background = new Texture2D();
		public Color textColor;
	}

	[Serializable]
	public sealed class RectOffset
	{
		public int left;
		public int right;
		public int top;
		public int horizontal => left + right;
	}

	public class GUI
	{
		static GUISkin current, blank = new GUISkin();
		internal static Vector2 offset;
		static Rect clip;
		static Stack<KeyValuePair<Vector2, Rect>> groups = new Stack<KeyValuePair<Vector2, Rect>>();
		static World used;
		static int usedAt;
		public static Color color = Color.white, backgroundColor = Color.white, contentColor = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		public static GUISkin skin { get { return current ? current : blank; } set { current = value; } }

		// Called before each OnGUI, as Unity resets the GUI state per OnGUI call.
		internal static void Begin()
		{
			current = null;
			matrix = Matrix4x4.identity;
			groups.Clear();
			offset = Vector2.zero;
			clip = new Rect(-1e9f, -1e9f, 2e9f, 2e9f);
		}

		// The mouse in GUI space (top-left origin, through the scale/translation of GUI.matrix).
		internal static Vector2 Mouse()
		{
			Vector3 p = Input.mousePosition;
			return new Vector2((p.x - matrix.c3.x) / matrix.c0.x, (Screen.height - p.y - matrix.c3.y) / matrix.c1.y);
		}

		static void Draw(string kind, string text)
		{
			if (!string.IsNullOrEmpty(text)) Host.w.drawn.Add(kind + ": " + text);
		}

		// True when the host clicked a button with this text, or the finger was lifted inside it this frame;
		// as Unity uses the event, one lift clicks only the first button drawn under it.
		static bool Clicked(Rect r, string text)
		{
			if (!string.IsNullOrEmpty(text) && text == Host.w.guiClick)
			{
				Host.w.guiClick = null;
				return true;
			}
			Vector2 m = Mouse();
			if (!Input.GetMouseButtonUp(0) || used == Host.w && usedAt == Host.w.frames || !clip.Contains(m) || !new Rect(r.x + offset.x, r.y + offset.y, r.width, r.height).Contains(m))
				return false;
			used = Host.w;
			usedAt = Host.w.frames;
			return true;
		}

		static void Push(Rect r, Vector2 origin)
		{
			groups.Push(new KeyValuePair<Vector2, Rect>(offset, clip));
			float x = Math.Max(clip.x, r.x + offset.x), y = Math.Max(clip.y, r.y + offset.y);
			clip = new Rect(x, y, Math.Min(clip.x + clip.width, r.x + offset.x + r.width) - x, Math.Min(clip.y + clip.height, r.y + offset.y + r.height) - y);
			offset += origin;
		}

		static void Pop()
		{
			if (groups.Count == 0) return;
			KeyValuePair<Vector2, Rect> g = groups.Pop();
			offset = g.Key;
			clip = g.Value;
		}

		public static void Label(Rect position, string text) => Draw("label", text);
		public static void Label(Rect position, string text, GUIStyle style) => Draw("label", text);
		public static void Box(Rect position, string text, GUIStyle style) => Draw("box", text);
		public static bool Button(Rect position, string text) => Button(position, text, null);

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Draw("button", text);
			return Clicked(position, text);
		}

		/// <summary>
		/// Returns value unchanged, so the slider never moves, where Unity's changes the value as
		/// it is dragged.
		/// </summary>
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) => value;
		public static void BeginGroup(Rect position) => Push(position, new Vector2(position.x, position.y));
		public static void EndGroup() => Pop();

		/// <summary>
		/// Returns scrollPosition unchanged, so input never scrolls the view as it does in Unity.
		/// </summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			Push(position, new Vector2(position.x - scrollPosition.x, position.y - scrollPosition.y));
			return scrollPosition;
		}

		public static void EndScrollView() => Pop();
	}

	public class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			Vector3 p = pivotPoint;
			GUI.matrix = Matrix4x4.Mul(Matrix4x4.Mul(Matrix4x4.TRS(p, Quaternion.Euler(0f, 0f, angle), Vector3.one), Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one)), GUI.matrix);
		}
	}

	public sealed class Event
	{
		static Event repaint = new Event();
		public static Event current => repaint;
		/// <summary>
		/// Every OnGUI call sees Repaint; Unity also calls OnGUI with layout and input events such
		/// as MouseDown.
		/// </summary>
		public EventType type => EventType.Repaint;
		public Vector2 mousePosition => GUI.Mouse() - GUI.offset;
	}

	public enum EventType
	{
		Repaint = 7
	}
}
