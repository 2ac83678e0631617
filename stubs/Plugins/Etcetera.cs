// Stand-in for Prime31 Etcetera and EtceteraTwo: an alert stays open until the host answers it (OpenAlertText, AnswerAlert), which raises alertButtonClicked; activity views, notifications, review prompts, composers and screenshots are recorded in EtceteraBinding.Calls.
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public static class EtceteraBinding
{
	public static List<string> Calls = new List<string>();
	static List<string[]> alerts = new List<string[]>(); // title, message, buttons...; the last one is on top

	// the open alert as "title | message | [b1] [b2]", null when none
	public static string OpenAlertText
	{
		get
		{
			if (alerts.Count == 0)
				return null;
			string[] a = alerts[alerts.Count - 1];
			return a[0] + " | " + a[1] + " | " + string.Join(" ", a.Skip(2).Select(b => "[" + b + "]"));
		}
	}

	// closes the open alert with its button buttonText and raises alertButtonClicked; false if there is no such button
	public static bool AnswerAlert(string buttonText)
	{
		if (alerts.Count == 0 || Array.IndexOf(alerts[alerts.Count - 1], buttonText, 2) < 0)
			return false;
		alerts.RemoveAt(alerts.Count - 1);
		EtceteraManager.AlertButtonClicked(buttonText);
		return true;
	}

	public static void showAlertWithTitleMessageAndButtons(string title, string message, string[] buttons)
	{
		alerts.Add(new[] { title, message }.Concat(buttons).ToArray());
		Calls.Add("alert " + title);
	}
	public static void hideActivityView() { Calls.Add("hideActivityView"); }
	public static void showBezelActivityViewWithLabel(string label) { Calls.Add("activityView " + label); }
	public static void showBezelActivityViewWithImage(string label, string imagePath) { Calls.Add("activityView " + label); }
	/// <summary>
	/// Only recorded in this stub, and the launch and hour counts are ignored; Prime31 shows the
	/// review prompt once those counts are reached.
	/// </summary>
	public static void askForReview(int launchesUntilPrompt, float hoursUntilFirstPrompt, string title, string message, string iTunesUrl) { Calls.Add("askForReview " + title); }

	// a blank file at Application.persistentDataPath/filename, written a frame later
	public static IEnumerator takeScreenShot(string filename)
	{
		yield return null;
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllBytes(Application.persistentDataPath + "/" + filename, new byte[0]);
		Calls.Add("takeScreenShot " + filename);
	}
	public static void saveImageToPhotoAlbum(string filePath) { Calls.Add("saveImageToPhotoAlbum " + filePath); }
	/// <summary>
	/// Fixed true in this stub, as is isSMSAvailable; Prime31 asks iOS whether the device can send
	/// mail or texts.
	/// </summary>
	public static bool isEmailAvailable() { return true; }
	public static bool isSMSAvailable() { return true; }
	public static void showMailComposerWithAttachment(string filePathToAttachment, string attachmentMimeType, string attachmentFilename, string toAddress, string subject, string body, bool isHTML) { Calls.Add("mail " + subject); }
	public static void showSMSComposer(string body) { Calls.Add("sms " + body); }
	public static void setUrbanAirshipCredentials(string appKey, string appSecret) { Calls.Add("setUrbanAirshipCredentials"); }
	public static void registerForRemoteNotifcations(P31RemoteNotificationType types) { Calls.Add("registerForRemoteNotifcations " + types); }
}

public class EtceteraManager : MonoBehaviour
{
	public static event Action dismissingViewControllerEvent;
	public static event Action imagePickerCancelled;
	public static event Action<string> imagePickerChoseImage;
	public static event Action<string> alertButtonClicked;
	public static event Action promptCancelled;
	public static event Action<string> singleFieldPromptTextEntered;
	public static event Action<string, string> twoFieldPromptTextEntered;
	public static event Action<string> remoteRegistrationSucceeded;
	public static event Action<string> remoteRegistrationFailed;
	public static event Action urbanAirshipRegistrationSucceeded;
	public static event Action<string> urbanAirshipRegistrationFailed;
	public static event Action<Hashtable> remoteNotificationReceived;
	public static event Action<string> mailComposerFinished;
	public static event Action<string> smsComposerFinished;

	internal static void AlertButtonClicked(string text) { alertButtonClicked?.Invoke(text); }
}

public static class EtceteraTwoBinding
{
	public static void scheduleLocalNotification(int secondsFromNow, string text, string action, int badgeCount, string sound, string launchImage)
	{
		EtceteraBinding.Calls.Add("scheduleLocalNotification " + secondsFromNow + " " + text);
	}
	public static void cancelAllLocalNotifications() { EtceteraBinding.Calls.Add("cancelAllLocalNotifications"); }
	/// <summary>
	/// Always null in this stub, for any key; Prime31 reads the value from the app's Info.plist.
	/// </summary>
	public static string getInfoPlistValue(string key) { return null; }
	public static void startListeningForExternalScreens(int framerate) {}
	/// <summary>
	/// Both checks are fixed false in this stub; Prime31 inspects the device and the app bundle.
	/// </summary>
	public static bool isJailBroken() { return false; }
	public static bool isCracked() { return false; }
}

public class EtceteraTwoManager : MonoBehaviour
{
	public static event Action screenMirroringDidStartEvent;
	public static event Action screenMirroringDidStopEvent;
}

[Flags] public enum P31RemoteNotificationType { Badge = 1, Sound = 2, Alert = 4 }
