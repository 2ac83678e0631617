// Stand-in for the AdColony plug-in (video ads): no video is ever available; ShowV4VC answers OnV4VCResult(false) through the scene's AdColony.
using UnityEngine;
using System;

public class AdColony : MonoBehaviour
{
	public delegate void VideoStartedDelegate();
	public delegate void VideoFinishedDelegate();
	public delegate void V4VCResultDelegate(bool success, string name, int amount);

	public VideoStartedDelegate OnVideoStarted;
	public VideoFinishedDelegate OnVideoFinished;
	public V4VCResultDelegate OnV4VCResult;

	public static void Configure(string appVersion, string appId, params string[] zoneIds) {}
	/// <summary>
	/// Always false here, unlike AdColony, which reports ready videos.
	/// </summary>
	public static bool IsV4VCAvailable(string zoneId) { return false; }
	public static bool IsVideoAvailable(string zoneId) { return false; }
	public static void ShowV4VC(bool popupResult, string zoneId)
	{
		AdColony ad = FindObjectOfType(typeof(AdColony)) as AdColony;
		if (ad && null != ad.OnV4VCResult)
			ad.OnV4VCResult(false, zoneId, 0);
	}
	public static void ShowVideoAd(string zoneId) {}
}
