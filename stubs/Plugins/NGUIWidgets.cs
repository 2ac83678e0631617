// Stand-in for NGUI: widgets, panels, atlases, layout helpers and NGUITools (headless, nothing is drawn).
using UnityEngine;
using System.Collections.Generic;

public class UIWidget : MonoBehaviour {
	public enum Pivot { Left, Center }
	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;
	public int depth;
	public float alpha { get { return color.a; } set { color.a = value; } }
	/// <summary>
	/// Empty in this stub; NGUI sizes the widget to its texture's pixels.
	/// </summary>
	public virtual void MakePixelPerfect() {}
}

public class UILabel : UIWidget {
	public string text = "";
}

public class UISprite : UIWidget {
	public string spriteName;
}

public class UISlicedSprite : UISprite {}

public class UIPanel : MonoBehaviour {
	public Vector4 clipRange;
	public void Refresh() {}
}

// Fades every widget under it when alpha changes.
public class UIPanelAlpha : MonoBehaviour {
	public float alpha = 1f;
	float applied = 1f;

	void LateUpdate() {
		if (alpha == applied) return;
		applied = alpha;
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true)) w.alpha = alpha;
	}
}

public class UIAtlas : MonoBehaviour {
	public UIAtlas replacement;
	public Material spriteMaterial;
}

public class UIFont : MonoBehaviour {
	public UIFont replacement;
}

public class UIImageButton : MonoBehaviour {}

public class TypewriterEffect : MonoBehaviour {}

/// <summary>
/// UIAnchor and UIStretch only hold their settings here and move or size nothing; in NGUI they
/// place and scale their object from the camera and the screen.
/// </summary>
public class UIAnchor : MonoBehaviour {
	public enum Side { BottomLeft, BottomRight, Center }
	public Camera uiCamera;
	public Side side = Side.Center;
}

public class UIStretch : MonoBehaviour {
	public Vector2 relativeSize = Vector2.one;
}

// Every enabled root is in list, the latest last.
public class UIRoot : MonoBehaviour {
	public static List<UIRoot> list = new List<UIRoot>();

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }
}

// Lays out the active children in a column, cellHeight apart.
public class UIGrid : MonoBehaviour {
	public float cellHeight = 200f;

	public void Reposition() {
		int n = 0;
		for (int i = 0; i < transform.childCount; i++) {
			Transform t = transform.GetChild(i);
			if (!t.gameObject.active) continue;
			t.localPosition = new Vector3(0f, -cellHeight * n++, t.localPosition.z);
		}
	}
}

public static class NGUITools {
	public static void SetActive(GameObject go, bool state) {
		if (go != null) go.SetActiveRecursively(state);
	}

	public static GameObject AddChild(GameObject parent, GameObject prefab) {
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null) {
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}
}
