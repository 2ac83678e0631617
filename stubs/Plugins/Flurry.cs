// Stand-in for Prime31 Flurry (analytics): every call is recorded in FlurryBinding.Calls; no ad space ever reports (the manager's events are never raised).
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public static class FlurryBinding
{
	public static List<string> Calls = new List<string>();

	public static void startSession(string apiKey) { Calls.Add("startSession"); }
	public static void setSessionReportsOnPauseEnabled(bool enabled) {}
	public static void logEvent(string eventName) { Calls.Add(eventName); }
	/// <summary>
	/// isTimed is ignored in this stub, so a timed event is recorded like a plain one; Flurry
	/// starts a timer for it.
	/// </summary>
	public static void logEvent(string eventName, bool isTimed) { Calls.Add(eventName); }
	public static void logEventWithParameters(string eventName, Dictionary<string, string> parameters) { logEventWithParameters(eventName, parameters, false); }
	public static void logEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed)
	{
		Calls.Add(eventName + " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}");
	}
	public static void endTimedEvent(string eventName) { Calls.Add("end " + eventName); }
	public static void endTimedEvent(string eventName, Dictionary<string, string> parameters) { Calls.Add("end " + eventName); }
}

public class FlurryManager : MonoBehaviour
{
	public static event Action<string> spaceDidDismissEvent;
	public static event Action<string> spaceWillLeaveApplicationEvent;
	public static event Action<Hashtable> spaceDidRewardEvent;
	public static event Action<string> spaceDidFailToRenderEvent;
	public static event Action<string> spaceDidReceiveAdEvent;
	public static event Action<string> spaceDidFailToReceiveAdEvent;
}
