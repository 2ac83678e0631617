// TEMPORARY: signatures of the host API and the NGUI UIButtonMessage that the engine and plug-in stand-ins will provide (delete at merge).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Host
	{
		public static void RegisterScene(string name, Action build) => throw null;
		public static void RegisterPrefab(string path, Func<Object> make) => throw null;
		public static GameObject CreatePrefab(string name) => throw null;
		public static void LoadScene(string name) => throw null;
		public static void Step(float dt) => throw null;
		public static void SetMouse(Vector3 position, bool button0) => throw null;
		public static void PressKey(KeyCode key) => throw null;
		public static void ClickGuiButton(string text) => throw null;
		public static List<string> GuiTexts => throw null;
		public static void Pause(bool paused) => throw null;
		public static void Quit() => throw null;
		public static bool QuitRequested => throw null;
	}
}

public class UIButtonMessage : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject target;
	public string functionName;
}
