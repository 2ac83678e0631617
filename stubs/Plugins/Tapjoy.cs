// Stand-in for the Tapjoy plug-in (offer wall): no points, no ads; getTapPoints answers 0, showOffers closes at once, spending fails, each a frame later.
using UnityEngine;
using System;
using System.Collections;

public static class TapjoyBinding
{
	public static void init(string appId, string secretKey, bool enableLogging) {}
	public static void setVideoCacheCount(int count) {}
	public static void getTapPoints() { TapjoyManager.PointsReceived(0); }
	public static void showOffers() { TapjoyManager.ViewClosed(); }
	/// <summary>
	/// points is ignored, so spending fails for any amount, where Tapjoy spends from the user's
	/// balance.
	/// </summary>
	public static void spendTapPoints(int points) { TapjoyManager.SpendFailed(); }
}

public class TapjoyManager : MonoBehaviour
{
	public static event Action<Hashtable> featuredAppDidLoadEvent;
	public static event Action<int> tapPointsReceivedEvent;
	public static event Action receiveTapPointsFailedEvent;
	public static event Action<int> tapPointsSpentEvent;
	public static event Action spendTapPointsFailedEvent;
	public static event Action videoAdBeganEvent;
	public static event Action videoAdClosedEvent;
	public static event Action viewClosedEvent;
	public static event Action<int> tappointsEarnedEvent;
	public static event Action didReceiveAdEvent;
	public static event Action<string> didFailToReceiveAdEvent;

	internal static void PointsReceived(int points) { Host.NextFrame(() => tapPointsReceivedEvent?.Invoke(points)); }
	internal static void ViewClosed() { Host.NextFrame(() => viewClosedEvent?.Invoke()); }
	internal static void SpendFailed() { Host.NextFrame(() => spendTapPointsFailedEvent?.Invoke()); }
}
