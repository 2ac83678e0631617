// COMPILE-ONLY SCAFFOLD (to be replaced by the real stand-in): signatures from ../shared/gaps/skeleton/Plugins.cs
// Reference only: the plug-in members the game calls (signatures inferred from the call sites, see plugins.md). Every stand-in body must do what DESIGN.md says.
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
// ---------------- NGUI ----------------
public class UIWidget : MonoBehaviour {
  public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
  public Color color { get; set; }
  public float alpha { get; set; }
  public Pivot pivot { get; set; }
  public int depth { get; set; }
  public virtual void MakePixelPerfect() {}
}
public class UILabel : UIWidget { public string text { get; set; } }
public class UISprite : UIWidget { public string spriteName { get; set; } }
public class UISlicedSprite : UISprite {}
public class UISlider : MonoBehaviour { public Transform thumb; public float sliderValue { get; set; } public void ForceUpdate() {} }
public class UIPanel : MonoBehaviour { public Vector4 clipRange { get; set; } public void Refresh() {} }
public class UICheckbox : MonoBehaviour { public bool isChecked { get; set; } }
public class UIAtlas : MonoBehaviour { public UIAtlas replacement { get; set; } public Material spriteMaterial { get; set; } }
public class UIFont : MonoBehaviour { public UIFont replacement { get; set; } }
public class UIImageButton : MonoBehaviour {}
public class UITweener : MonoBehaviour { public int tweenGroup; public GameObject eventReceiver; public string callWhenFinished; public void Play(bool forward) {} public void Reset() {} }
public class TweenColor : UITweener { public Color from; public Color to; }
public class TweenPosition : UITweener { public Vector3 from; public Vector3 to; }
public class TweenScale : UITweener {}
public class UIPanelAlpha : MonoBehaviour { public float alpha; }
public class UIButtonTween : MonoBehaviour { public GameObject tweenTarget; }
public class UIStretch : MonoBehaviour { public Vector2 relativeSize; }
public class UICamera : MonoBehaviour {}
public class UIAnchor : MonoBehaviour { public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center } public Camera uiCamera; public Side side; }
public class UIRoot : MonoBehaviour { public static List<UIRoot> list = new List<UIRoot>(); }
public class UIGrid : MonoBehaviour { public void Reposition() {} }
public class TypewriterEffect : MonoBehaviour {}
public static class NGUITools { public static void SetActive(GameObject go, bool state) {} public static GameObject AddChild(GameObject parent, GameObject prefab) { return null; } }
public class UIEventListener : MonoBehaviour {
  public delegate void VoidDelegate(GameObject go);
  public delegate void BoolDelegate(GameObject go, bool state);
  public VoidDelegate onClick; public BoolDelegate onPress;
  public static UIEventListener Get(GameObject go) { return null; }
}
