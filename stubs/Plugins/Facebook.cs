// Stand-in for Prime31 Facebook (sign-in): login signs in a local stand-in user (loginSucceededEvent a frame later); composer, dialogs and graph requests are recorded in FacebookBinding.Calls and answered as done a frame later.
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public static class FacebookBinding
{
	public static List<string> Calls = new List<string>();
	internal static bool loggedIn;

	/// <summary>
	/// The app id is ignored in this stub; Prime31 hands it to the Facebook SDK.
	/// </summary>
	public static void init(string appId) {}
	public static void login()
	{
		loggedIn = true;
		FacebookManager.LoginSucceeded();
	}
	public static string getAccessToken() { return loggedIn ? "local-access-token" : null; }
	public static bool isSessionValid() { return loggedIn; }
	// the device's Facebook account is the signed-in stand-in user
	public static bool canUserUseFacebookComposer() { return loggedIn; }
	public static void showFacebookComposer(string message, string imagePath, string link)
	{
		Calls.Add("composer " + message);
		FacebookManager.ComposerCompleted();
	}
	public static void showDialog(string dialogType, Dictionary<string, string> options)
	{
		Calls.Add("dialog " + dialogType);
		FacebookManager.DialogCompleted();
	}
}

public class FacebookManager : MonoBehaviour
{
	public static event Action loginSucceededEvent;
	public static event Action<string> loginFailedEvent;
	public static event Action loggedOutEvent;
	public static event Action<DateTime> accessTokenExtendedEvent;
	public static event Action sessionInvalidatedEvent;
	public static event Action dialogCompletedEvent;
	public static event Action<string> dialogCompletedWithUrlEvent;
	public static event Action dialogDidNotCompleteEvent;
	public static event Action<string> dialogFailedEvent;
	public static event Action<object> customRequestReceivedEvent;
	public static event Action<string> customRequestFailedEvent;
	public static event Action<bool> facebookComposerCompletedEvent;
	public static event Action<string> facebookReauthorizationWithReadPermissionsFailedEvent;
	public static event Action facebookReauthorizationWithReadPermissionsSucceededEvent;
	public static event Action<string> facebookReauthorizationWithPublishPermissionsFailedEvent;
	public static event Action facebookReauthorizationWithPublishPermissionsSucceededEvent;

	internal static void LoginSucceeded() { Host.NextFrame(() => loginSucceededEvent?.Invoke()); }
	internal static void ComposerCompleted() { Host.NextFrame(() => facebookComposerCompletedEvent?.Invoke(true)); }
	internal static void DialogCompleted() { Host.NextFrame(() => dialogCompletedEvent?.Invoke()); }
}

namespace Prime31
{
	public enum HTTPVerb { GET }

	public class Facebook
	{
		static Facebook _instance = new Facebook();
		public static Facebook instance { get { return _instance; } }

		// answers the stand-in user as a Hashtable ("id", "name") a frame later
		public void graphRequest(string path, HTTPVerb verb, Action<string, object> completionHandler)
		{
			FacebookBinding.Calls.Add("graph " + verb + " " + path);
			Hashtable user = new Hashtable { { "id", "local" }, { "name", "Player" } };
			// Path and verb are only recorded: any path answers the same user, where Prime31 sends
			// the request to the Graph API.
			Host.NextFrame(() => completionHandler(FacebookBinding.loggedIn ? null : "not logged in", FacebookBinding.loggedIn ? user : null));
		}
	}
}
