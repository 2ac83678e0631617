// Stand-in for Prime31 ChartBoost (ads): no ad is ever cached; showInterstitial answers didFailToLoadInterstitialEvent a frame later.
using UnityEngine;
using System;

public static class ChartBoostBinding
{
	/// <summary>
	/// init ignores both ids in this stub, so nothing checks them; Prime31 passes them to the
	/// ChartBoost SDK to start its session.
	/// </summary>
	public static void init(string appId, string appSignature) {}
	public static void cacheMoreApps() {}
	public static bool hasCachedInterstitial(string location) { return false; }
	public static void cacheInterstitial(string location) {}
	public static void showInterstitial(string location) { ChartBoostManager.FailToLoad(location); }
}

public class ChartBoostManager : MonoBehaviour
{
	public static event Action<string> didFailToLoadInterstitialEvent;
	public static event Action<string> didDismissInterstitialEvent;
	public static event Action<string> didCloseInterstitialEvent;
	public static event Action<string> didClickInterstitialEvent;
	public static event Action<string> didCacheInterstitialEvent;
	public static event Action didFailToLoadMoreAppsEvent;
	public static event Action<string> didFinishMoreAppsEvent;
	public static event Action didCacheMoreAppsEvent;

	internal static void FailToLoad(string location) { Host.NextFrame(() => didFailToLoadInterstitialEvent?.Invoke(location)); }
}
