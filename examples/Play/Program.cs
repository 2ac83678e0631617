// The start: does the engine's part (builds the scenes, runs the frames, reads typed commands).
using System;
using System.Globalization;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
	/// <summary>
	/// Last pointer position. It is kept between commands so that a bare "release" lifts the
	/// pointer where it was.
	/// </summary>
	static Vector3 finger;

	/// <summary>
	/// Registers the scenes and loads the scene named by the first argument, or load_startup. It
	/// then runs typed commands until quit is requested, input ends, or Run returns false.
	/// </summary>
	public static void Main(string[] args)
	{
		Scenes.Register();
		Host.LoadScene(args.Length > 0 ? args[0] : "load_startup");
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			if (!Run(line.Trim()))
				return;
		}
		// When input ends without a quit, the host is still shut down.
		if (!Host.QuitRequested)
			Host.Quit();
	}

	static void Frames(int count)
	{
		// Each frame is 1/30 s.
		for (int i = 0; i < count; i++)
			Host.Step(1f / 30f);
	}

	static float Num(string s)
	{
		// The invariant culture makes "0.5" parse the same on every locale. Text that is not a
		// number throws.
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	public static bool Run(string line)
	{
		int space = line.IndexOf(' ');
		string cmd = space < 0 ? line : line.Substring(0, space);
		// The command is the text before the first space, and the rest is its trimmed argument. xy
		// holds the argument split on spaces, with empty entries dropped.
		string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
		string[] xy = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		switch (cmd)
		{
			// Seconds become frames at 30 per second, so "wait 1.5" steps 45 frames.
			case "wait": Frames((int)Math.Round(Num(arg) * 30)); break;
			case "tap":
				GameObject go = FindActive(arg);
				if (go == null)
				{
					Console.WriteLine("no such object: " + arg);
					break;
				}
				// The tap goes to the first shown object matching the name, followed by one frame.
				UICamera.Tap(go);
				Frames(1);
				break;
			case "button": Host.ClickGuiButton(arg); Frames(2); break;
			case "key": Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg)); Frames(2); break;
			// "hold x y b" with three numbers moves the pointer while keeping button 0's current
			// state, then presses button b. A hold with fewer numbers falls through to "move",
			// which moves with the primary button down.
			case "hold" when xy.Length > 2: finger = new Vector3(Num(xy[0]), Num(xy[1]), 0f); Host.SetMouse(finger, Input.GetMouseButton(0)); Host.SetMouseButton((int)Num(xy[2]), true); Frames(1); break;
			case "release" when xy.Length > 0: Host.SetMouseButton((int)Num(xy[0]), false); Frames(1); break;
			case "hold":
			case "move": finger = new Vector3(Num(xy[0]), Num(xy[1]), 0f); Host.SetMouse(finger, true); Frames(1); break;
			// A release without a button number lifts the pointer at the last position.
			case "release": Host.SetMouse(finger, false); Frames(1); break;
			case "alert": EtceteraBinding.AnswerAlert(arg); Frames(1); break;
			case "background": Host.Pause(true); Frames(1); break;
			case "foreground": Host.Pause(false); Frames(1); break;
			case "look": Look(); break;
			// Returning false ends Main's loop.
			case "quit": Host.Quit(); return false;
			case "": break;
			default: Console.WriteLine("unknown command: " + cmd); break;
		}
		return true;
	}

	static string PathOf(Transform t)
	{
		// Builds the full hierarchy path, such as "UI Root (Ready)/Camera/ReadyScreen/goButton".
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	/// <summary>
	/// An object counts as shown only if it and every ancestor are active.
	/// </summary>
	static bool Shown(Transform t)
	{
		for (; t != null; t = t.parent)
		{
			if (!t.gameObject.active)
				return false;
		}
		return true;
	}

	// NGUI draws nothing of a disabled panel: the nearest UIPanel above decides.
	static bool PanelOn(Transform t)
	{
		for (; t != null; t = t.parent)
		{
			UIPanel p = t.GetComponent<UIPanel>();
			if (p != null)
				return p.enabled;
		}
		return true;
	}

	/// <summary>
	/// Returns the first shown transform whose path equals name, or ends with "/" plus name. For
	/// example, "ReadyScreen/goButton" matches the ready screen's go button. Inactive objects are
	/// never matched.
	/// </summary>
	static GameObject FindActive(string name)
	{
		Transform byName = null;
		foreach (Transform t in Object.FindObjectsOfType(typeof(Transform)))
		{
			if (!Shown(t))
				continue;
			string path = PathOf(t);
			if (path == name || path.EndsWith("/" + name))
				return t.gameObject;
			if (byName == null && t.name == name)
				byName = t;
		}
		return byName != null ? byName.gameObject : null;
	}

	/// <summary>
	/// Dumps everything observable, one item per line, and ends with "--".
	/// </summary>
	static void Look()
	{
		Console.WriteLine("level: " + Application.loadedLevelName);
		Scenes.LookCombat();
		foreach (UILabel label in Object.FindObjectsOfType(typeof(UILabel)))
		{
			// A label is printed only if it is enabled, shown, under an enabled panel and not
			// empty. Newlines are escaped so each label stays on one line.
			if (label.enabled && Shown(label.transform) && PanelOn(label.transform) && !string.IsNullOrEmpty(label.text))
				Console.WriteLine(PathOf(label.transform) + ": " + label.text.Replace("\n", "\\n"));
		}
		foreach (string entry in Host.GuiTexts)
			Console.WriteLine("gui " + entry);
		// the local notifications scheduled since the last cancel
		for (int i = EtceteraBinding.Calls.LastIndexOf("cancelAllLocalNotifications") + 1; i < EtceteraBinding.Calls.Count; i++)
		{
			// 26 is the length of the "scheduleLocalNotification " prefix, so only the text after
			// it is printed.
			if (EtceteraBinding.Calls[i].StartsWith("scheduleLocalNotification "))
				Console.WriteLine("notification: " + EtceteraBinding.Calls[i].Substring(26));
		}
		foreach (AudioSettingsController a in new[] { AudioSettingsController.activeMusicController, AudioSettingsController.activeEnvController })
		{
			if (a && a.audio.isPlaying)
				Console.WriteLine((a.audioType == AudioType.Music ? "music " : "ambience ") + a.name + " volume " + a.audio.volume.ToString("0.00", CultureInfo.InvariantCulture));
		}
		if (EtceteraBinding.OpenAlertText != null)
			Console.WriteLine("alert: " + EtceteraBinding.OpenAlertText);
		foreach (string call in Host.JavaCalls)
			Console.WriteLine("java " + call);
		// the activity view (bezel) on screen, the Game Center screens opened, the achievements' progress and the tweets
		int shown = EtceteraBinding.Calls.FindLastIndex(c => c.StartsWith("activityView "));
		// The view is printed only if its last showing came after the last hide. When it was never
		// shown, both indices are -1 and nothing prints. 13 skips the "activityView " prefix.
		if (shown > EtceteraBinding.Calls.LastIndexOf("hideActivityView"))
			Console.WriteLine("activity: " + EtceteraBinding.Calls[shown].Substring(13));
		foreach (string call in GameCenterBinding.Calls)
			Console.WriteLine("gamecenter " + call);
		foreach (var a in GameCenterBinding.Achievements)
		{
			if (a.Value > 0)
				Console.WriteLine("achievement " + a.Key + " " + a.Value.ToString("0.##", CultureInfo.InvariantCulture) + "%");
		}
		foreach (string call in TwitterBinding.Calls)
			Console.WriteLine("twitter " + call);
		Console.WriteLine("--");
	}
}
