// Stand-in for Prime31 Twitter (sign-in): the login dialog signs in a local stand-in user (loginSucceededEvent a frame later); tweets are recorded in TwitterBinding.Calls and answered as done a frame later.
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public static class TwitterBinding
{
	public static List<string> Calls = new List<string>();
	static bool loggedIn;

	public static void init(string consumerKey, string consumerSecret) {}
	public static bool isLoggedIn() { return loggedIn; }
	public static void showOauthLoginDialog()
	{
		loggedIn = true;
		TwitterManager.LoginSucceeded();
	}
	// the device's Twitter account is the signed-in stand-in user
	public static bool canUserTweet() { return loggedIn; }
	public static bool isTweetSheetSupported() { return true; }
	/// <summary>
	/// The image path is ignored; only the status text is recorded.
	/// </summary>
	public static void showTweetComposer(string status, string pathToImage)
	{
		Calls.Add("composer " + status);
		TwitterManager.TweetSheetCompleted();
	}
	public static void postStatusUpdate(string status, string pathToImage)
	{
		Calls.Add("post " + status);
		TwitterManager.PostSucceeded();
	}
}

public class TwitterManager : MonoBehaviour
{
	public static event Action loginSucceededEvent;
	public static event Action<string> loginFailedEvent;
	public static event Action postSucceededEvent;
	public static event Action<string> postFailedEvent;
	public static event Action<ArrayList> homeTimelineReceivedEvent;
	public static event Action<string> homeTimelineFailedEvent;
	public static event Action<object> requestDidFinishEvent;
	public static event Action<string> requestDidFailEvent;
	public static event Action<bool> tweetSheetCompletedEvent;

	internal static void LoginSucceeded() { Host.NextFrame(() => loginSucceededEvent?.Invoke()); }
	internal static void TweetSheetCompleted() { Host.NextFrame(() => tweetSheetCompletedEvent?.Invoke(true)); }
	internal static void PostSucceeded() { Host.NextFrame(() => postSucceededEvent?.Invoke()); }
}
