/*
 * Runs a share screen that saves a screenshot to persistent storage when opened, then offers
 * camera-roll, email, SMS, Facebook, Twitter and Game Center buttons. Open activates the object
 * and starts a coroutine. That coroutine deletes any old file, captures a new one, raises the
 * post-screenshot event and only then shows the child buttons. Close hides the children, raises
 * the closed event a frame later and deactivates the object. Each tap plays a sound and starts a
 * coroutine that picks an available channel, tries to grant that button's reward, shows a
 * three-second message and logs an analytics event.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class InteractiveShareScreen : MonoBehaviour {
	/// <summary>
	/// Raised from Open before the object is activated and before any screenshot is taken.
	/// </summary>
	public static event System.Action onOpenedShareScreenEvent;
	/// <summary>
	/// Raised from OpenCoroutine after the capture finishes, or is skipped for lack of a filename,
	/// and before the child buttons are activated.
	/// </summary>
	public static event System.Action onPostScreenshotShareScreenEvent;
	/// <summary>
	/// Raised from CloseCoroutine one frame after the children are deactivated and before
	/// isScreenOpen is cleared.
	/// </summary>
	public static event System.Action onClosedShareScreenEvent;
	
	/// <summary>
	/// True only from the end of OpenCoroutine until CloseCoroutine clears it; Update polls reward
	/// statuses while it is set.
	/// </summary>
	public bool isScreenOpen { get; protected set; }
	
	public Transform backButton;
	public ShareButton cameraRollButton;
	public ShareButton emailButton;
	public ShareButton messageButton;
	public ShareButton facebookButton;
	public ShareButton twitterButton;
	public ShareButton gameCenterButton;
	
	/// <summary>
	/// Null when there is no Railrider instance or its shouldBeLD flag is set. A null name makes
	/// screenshotFullPath null, which skips the capture, makes camera-roll saving fail and adds a
	/// link to tweets.
	/// </summary>
	public static string screenshotFilename {
		get {
			Railrider rr = Railrider.Instance;
			if (null != rr && !rr.shouldBeLD) {
				return "share_screenshot.png";
			}
			return null;
		}
	}
	/// <summary>
	/// Joins the persistent data folder and the filename with a slash, so it is null exactly when
	/// screenshotFilename is null.
	/// </summary>
	public static string screenshotFullPath {
		get {
			if (null != screenshotFilename) {
				return Application.persistentDataPath +"/"+ screenshotFilename;
			}
			return null;
		}
	}
	
	/// <summary>
	/// Set by Open and cleared by CloseCoroutine and OnDisable.
	/// </summary>
	protected InteractivePanel_BaseShareButton _openerScreen = null;
	
	/// <summary>
	/// Attaches one click handler per button, and OnDisable removes each one again, so re-enabling
	/// the object does not add duplicate handlers. A button without a mainTransformer gets no
	/// handler.
	/// </summary>
	private void OnEnable() {
		if (null != backButton) {
			UIEventListener.Get(backButton.gameObject).onClick += TappedBack;
		}
		if (null != cameraRollButton.mainTransformer) {
			UIEventListener.Get(cameraRollButton.mainTransformer.gameObject).onClick += TappedCameraRoll;
		}
		if (null != emailButton.mainTransformer) {
			UIEventListener.Get(emailButton.mainTransformer.gameObject).onClick += TappedEmail;
		}
		if (null != messageButton.mainTransformer) {
			UIEventListener.Get(messageButton.mainTransformer.gameObject).onClick += TappedMessage;
		}
		if (null != facebookButton.mainTransformer) {
			UIEventListener.Get(facebookButton.mainTransformer.gameObject).onClick += TappedFacebook;
		}
		if (null != twitterButton.mainTransformer) {
			UIEventListener.Get(twitterButton.mainTransformer.gameObject).onClick += TappedTwitter;
		}
		if (null != gameCenterButton.mainTransformer) {
			UIEventListener.Get(gameCenterButton.mainTransformer.gameObject).onClick += TappedGameCenter;
		}
	}
	
	private void OnDisable() {
		if (null != backButton) {
			UIEventListener.Get(backButton.gameObject).onClick -= TappedBack;
		}
		if (null != cameraRollButton.mainTransformer) {
			UIEventListener.Get(cameraRollButton.mainTransformer.gameObject).onClick -= TappedCameraRoll;
		}
		if (null != emailButton.mainTransformer) {
			UIEventListener.Get(emailButton.mainTransformer.gameObject).onClick -= TappedEmail;
		}
		if (null != messageButton.mainTransformer) {
			UIEventListener.Get(messageButton.mainTransformer.gameObject).onClick -= TappedMessage;
		}
		if (null != facebookButton.mainTransformer) {
			UIEventListener.Get(facebookButton.mainTransformer.gameObject).onClick -= TappedFacebook;
		}
		if (null != twitterButton.mainTransformer) {
			UIEventListener.Get(twitterButton.mainTransformer.gameObject).onClick -= TappedTwitter;
		}
		if (null != gameCenterButton.mainTransformer) {
			UIEventListener.Get(gameCenterButton.mainTransformer.gameObject).onClick -= TappedGameCenter;
		}
		
		// Clears the opener so a disabled screen keeps no reference to the panel that opened it.
		_openerScreen = null;
	}
	
	/// <summary>
	/// Runs a non-forced refresh every frame while the screen is open; OpenCoroutine does one
	/// forced refresh when the screen first becomes visible.
	/// </summary>
	private void Update() {
		if (isScreenOpen) {
			UpdateRewardStatuses(false);
		}
	}
	
	/// <summary>
	/// Asks each assigned share button to refresh its reward display, passing forceUpdate through;
	/// unassigned buttons are skipped.
	/// </summary>
	private void UpdateRewardStatuses(bool forceUpdate) {
		if (cameraRollButton != null) {
			cameraRollButton.UpdateRewardStatus(forceUpdate);
		}
		if (emailButton != null) {
			emailButton.UpdateRewardStatus(forceUpdate);
		}
		if (messageButton != null) {
			messageButton.UpdateRewardStatus(forceUpdate);
		}
		if (facebookButton != null) {
			facebookButton.UpdateRewardStatus(forceUpdate);
		}
		if (twitterButton != null) {
			twitterButton.UpdateRewardStatus(forceUpdate);
		}
		if (gameCenterButton != null) {
			gameCenterButton.UpdateRewardStatus(forceUpdate);
		}
	}
	
	public void Open(InteractivePanel_BaseShareButton newOpenerScreen) {
		Railrider rr = Railrider.Instance;
		if (null != rr && null != rr.hudComp) {
			rr.hudComp.SpawnSoundOnMenuSelect();
		}
		
		_openerScreen = newOpenerScreen;
		
		if (null != InteractiveShareScreen.onOpenedShareScreenEvent) {
			InteractiveShareScreen.onOpenedShareScreenEvent();
		}
		
		// The object must be active before StartCoroutine, because Unity will not start a
		// coroutine on an inactive GameObject.
		this.gameObject.active = true;
		StartCoroutine(OpenCoroutine());
	}
	private IEnumerator OpenCoroutine() {
		// Defers the capture by one frame, so it runs after anything the opened-event listeners
		// changed during Open.
		yield return null;
		
		// Children are activated only after this block, so the share buttons are not shown while
		// the screenshot is taken.
		if (null != screenshotFullPath) {
			EtceteraBinding.showBezelActivityViewWithLabel("Preparing Screenshot");
			// Removes the previous capture first, so an earlier image is not left in place if the
			// new capture fails to write.
			if (File.Exists(screenshotFullPath)) {
				File.Delete(screenshotFullPath);
				yield return null;
			}
			// On a device the capture coroutine is awaited. In the editor it is started without
			// waiting, and the screen waits a fixed 60 frames instead.
			if (!Application.isEditor) {
				yield return StartCoroutine(EtceteraBinding.takeScreenShot(screenshotFilename));
			} else {
				StartCoroutine(EtceteraBinding.takeScreenShot(screenshotFilename));
				int nFramesLeft = 60;
				while (nFramesLeft > 0) {
					--nFramesLeft;
					yield return null;
				}
			}
			// Hides the activity indicator shown before the capture, on both the device and editor
			// paths.
			EtceteraBinding.hideActivityView();
		}
		
		if (null != InteractiveShareScreen.onPostScreenshotShareScreenEvent) {
			InteractiveShareScreen.onPostScreenshotShareScreenEvent();
		}
		
		// Iterates only direct children and activates each one with its whole subtree, making the
		// share buttons visible after the capture above.
		foreach (Transform child in transform) {
			child.gameObject.ActivateRecursively();
		}
		
		isScreenOpen = true;
		// Forces a refresh so the buttons show the correct reward status on their first visible
		// frame instead of waiting for Update.
		UpdateRewardStatuses(true);
	}
	public void Close() {
		Railrider rr = Railrider.Instance;
		if (null != rr && null != rr.hudComp) {
			rr.hudComp.SpawnSoundOnMenuBack();
		}
		
		// Hides through a coroutine so that the closed event and object deactivation come one
		// frame after the children are hidden.
		StartCoroutine(CloseCoroutine());
	}
	private IEnumerator CloseCoroutine() {
		foreach (Transform child in transform) {
			child.gameObject.DeactivateRecursively();
		}
		yield return null;
		
		if (null != InteractiveShareScreen.onClosedShareScreenEvent) {
			InteractiveShareScreen.onClosedShareScreenEvent();
		}
		
		isScreenOpen = false;
		
		_openerScreen = null;
		
		this.gameObject.active = false;
	}
	
	private void TappedBack(GameObject sender) {
		// Closes through a coroutine like the other handlers; Close plays the back sound itself,
		// so no select sound is played here.
		StartCoroutine( TappedBackCoroutine(sender) );
	}
	private IEnumerator TappedBackCoroutine(GameObject sender) {
		Close();
		yield return null;
	}
	
	private void TappedCameraRoll(GameObject sender) {
		Railrider rr = Railrider.Instance;
		if (null != rr && null != rr.hudComp) {
			rr.hudComp.SpawnSoundOnMenuSelect();
		}
		
		StartCoroutine( TappedCameraRollCoroutine(sender) );
	}
	/// <summary>
	/// Succeeds whenever a screenshot path exists, without checking that the file was written. On
	/// failure TryGiveReward is not called, and the logged reward flag is the button's
	/// isRewardActive value.
	/// </summary>
	private IEnumerator TappedCameraRollCoroutine(GameObject sender) {
		bool reward;
		bool success;
		string summary;
		
		if (null != screenshotFullPath) {
			reward = cameraRollButton.TryGiveReward();
			success = true;
			summary = "Screenshot Saved";
			EtceteraBinding.saveImageToPhotoAlbum(screenshotFullPath);
		} else {
			reward = cameraRollButton.isRewardActive;
			success = false;
			summary = "Screenshot Unavailable";
		}
		
		// Every tap handler ends the same way: it shows the summary for 3 seconds through
		// Railrider and then logs it with the reward flag.
		Railrider.Instance.StartCoroutine(Railrider.Instance.displayMessage(summary, 3.0f));
		LogEventShare(success, cameraRollButton.type, reward, summary);
		yield return null;
	}
	
	private void TappedEmail(GameObject sender) {
		Railrider rr = Railrider.Instance;
		if (null != rr && null != rr.hudComp) {
			rr.hudComp.SpawnSoundOnMenuSelect();
		}
		
		StartCoroutine( TappedEmailCoroutine(sender) );
	}
	/// <summary>
	/// Requires mail to be available. The composer attaches the screenshot as image/png, with a
	/// subject made of a prefix plus the local time in yyyy-MM-dd_HH-mm-ss form, and a body that
	/// starts with the current caption.
	/// </summary>
	private IEnumerator TappedEmailCoroutine(GameObject sender) {
		bool reward;
		bool success;
		string summary;
		
		if (EtceteraBinding.isEmailAvailable()) {
			reward = emailButton.TryGiveReward();
			success = true;
			summary = "Email Composed";
			EtceteraBinding.showMailComposerWithAttachment(
				screenshotFullPath, "image/png",
				"Verticus_"+ System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"),
				string.Empty,
				"Verticus",
				GetFacebookCaption()+ "\n\nVerticus by Garvivio\nhttp://www.facebook.com/VerticusGame\nhttp://www.twitter.com/GarvivioMobile\nhttps://itunes.apple.com/us/app/verticus/idYOUR_APP_ID?mt=8\n",
				false
			);
		} else {
			reward = emailButton.isRewardActive;
			success = false;
			summary = "Email Unavailable";
		}
		
		Railrider.Instance.StartCoroutine(Railrider.Instance.displayMessage(summary, 3.0f));
		LogEventShare(success, emailButton.type, reward, summary);
		yield return null;
	}
	
	private void TappedMessage(GameObject sender) {
		Railrider rr = Railrider.Instance;
		if (null != rr && null != rr.hudComp) {
			rr.hudComp.SpawnSoundOnMenuSelect();
		}
		
		StartCoroutine( TappedMessageCoroutine(sender) );
	}
	/// <summary>
	/// SMS sends fixed text with no screenshot attached, so it does not depend on
	/// screenshotFullPath.
	/// </summary>
	private IEnumerator TappedMessageCoroutine(GameObject sender) {
		bool reward;
		bool success;
		string summary;
		
		if (EtceteraBinding.isSMSAvailable()) {
			reward = messageButton.TryGiveReward();
			success = true;
			summary = "Message Composed";
			EtceteraBinding.showSMSComposer("Hey! I'm saving the world in Verticus, a new game from Garvivio. Join me!\nhttp://itun.es/us/YOUR_SHORT_LINK\n");
		} else {
			reward = messageButton.isRewardActive;
			success = false;
			summary = "Message Unavailable";
		}
		
		Railrider.Instance.StartCoroutine(Railrider.Instance.displayMessage(summary, 3.0f));
		LogEventShare(success, messageButton.type, reward, summary);
		yield return null;
	}
	
	public static string GetFacebookMessage() {
		return "I'm saving the world in Rex Calder's new game, Verticus, by Garvivio. You should too!";
	}
	/// <summary>
	/// Returns the default line unless Railrider, its charComp and its hudComp all exist and a
	/// condition holds. Either the game-over elements are active or flagged to reappear when this
	/// screen closes, or the pause elements are flagged that way. In that case the caption reports
	/// score and distance instead.
	/// </summary>
	public static string GetFacebookCaption() {
		string caption = "I'm saving the world in Rex Calder's new game, Verticus, by Garvivio. You should too!";
		Railrider rr = Railrider.Instance;
		if (null != rr && null != rr.charComp && null != rr.hudComp && ((null != rr.hudComp.gameOverElements && (rr.hudComp.gameOverElements.shouldActivateOnClosedShareScreenEvent || rr.hudComp.gameOverElements.gameObject.active)) || (null != rr.hudComp.pauseElements && rr.hudComp.pauseElements.shouldActivateOnClosedShareScreenEvent))) {
			// The cast truncates toward zero, so score 1 and distance 12.7 give '1 point & went 12
			// meters'. N0 adds group separators, so 1234 becomes 1,234 under an English culture.
			long roundDist = (long)(rr.distance);
			caption = "I scored "+ rr.charComp.score.ToString("N0") +" point"+ (rr.charComp.score != 1 ? "s" : "") +" & went "+ roundDist.ToString("N0") +" meter"+ (System.Math.Abs(roundDist) != 1 ? "s" : "") +" saving Earth in Rex Calder's game Verticus";
		}
		return caption;
	}
	
	/// <summary>
	/// Both shorter overloads fill in the missing arguments from GetFacebookMessage and
	/// GetFacebookCaption and delegate to the three-argument version.
	/// </summary>
	public static Dictionary<string, string> GetFacebookOptions(string message) {
		return GetFacebookOptions(message, GetFacebookCaption());
	}
	public static Dictionary<string, string> GetFacebookOptions() {
		return GetFacebookOptions(GetFacebookMessage(), GetFacebookCaption());
	}
	/// <summary>
	/// Builds the parameters for the Facebook feed dialog: message becomes the post name and
	/// caption the caption, while link, picture, description and a JSON properties string are
	/// fixed. Each call builds a new dictionary.
	/// </summary>
	public static Dictionary<string, string> GetFacebookOptions(string message, string caption) {
		Dictionary<string, string> dict = new Dictionary<string, string>();
		dict.Add("link", "https://itunes.apple.com/us/app/verticus/idYOUR_APP_ID?mt=8");
		dict.Add("name", message);
		dict.Add("picture", "http://www.media.example/verticus_icon.jpg");
		dict.Add("caption", caption);
		dict.Add("description", "Verticus is an all-new action adventure superhero game for iOS created in collaboration with legendary comic book creator Rex Calder. <a href=\"http://itun.es/us/YOUR_SHORT_LINK\">http://itun.es/us/YOUR_SHORT_LINK</a>");
		dict.Add("properties", "{\"Get it here:  \":{\"href\":\"http://itun.es/us/YOUR_SHORT_LINK\", \"text\":\"http://itun.es/us/YOUR_SHORT_LINK\"}}");
		return dict;
	}
	private void TappedFacebook(GameObject sender) {
		Railrider rr = Railrider.Instance;
		if (null != rr && null != rr.hudComp) {
			rr.hudComp.SpawnSoundOnMenuSelect();
		}
		
		StartCoroutine( TappedFacebookCoroutine(sender) );
	}
	/// <summary>
	/// Tries the native composer first, passing the caption, screenshot and page link, then the
	/// feed dialog if the user is logged in. If neither works, the share fails and Railrider is
	/// allowed to ask about connecting Facebook again.
	/// </summary>
	private IEnumerator TappedFacebookCoroutine(GameObject sender) {
		string caption = GetFacebookCaption();
		bool reward;
		string summary;
		bool success;
		
		if (FacebookBinding.canUserUseFacebookComposer()) {
			reward = facebookButton.TryGiveReward();
			summary = "Facebook Composer Shown";
			success = true;
			FacebookBinding.showFacebookComposer(caption, screenshotFullPath, "http://facebook.com/VerticusGame");
		} else if (Railrider.isFacebookLoggedIn) {
			reward = facebookButton.TryGiveReward();
			summary = "Facebook Dialog Shown";
			success = true;
			FacebookBinding.showDialog("feed", GetFacebookOptions());
		} else {
			reward = facebookButton.isRewardActive;
			summary = "Facebook Unavailable";
			success = false;
			Railrider _rr = Railrider.Instance;
			if (null != _rr) {
				_rr.ReallowAskToConnectWithFacebook();
			}
		}
		
		Railrider.Instance.StartCoroutine(Railrider.Instance.displayMessage(summary, 3.0f));
		LogEventShare(success, facebookButton.type, reward, summary);
		yield return null;
	}
	
	/// <summary>
	/// Uses the same condition and pluralisation as GetFacebookCaption, with a Twitter-styled
	/// default line and result line.
	/// </summary>
	public static string GetTwitterMessage() {
		string message = "@GarvivioMobile I'm destroying Obliterators and saving the world in @TheRealRexCalder's #Verticus";
		Railrider rr = Railrider.Instance;
		if (null != rr && null != rr.charComp && null != rr.hudComp && ((null != rr.hudComp.gameOverElements && (rr.hudComp.gameOverElements.shouldActivateOnClosedShareScreenEvent || rr.hudComp.gameOverElements.gameObject.active)) || (null != rr.hudComp.pauseElements && rr.hudComp.pauseElements.shouldActivateOnClosedShareScreenEvent))) {
			long roundDist = (long)(rr.distance);
			message = "@GarvivioMobile I scored "+ rr.charComp.score.ToString("N0") +" point"+ (rr.charComp.score != 1 ? "s" : "") +" & went "+ roundDist.ToString("N0") +" meter"+ (System.Math.Abs(roundDist) != 1 ? "s" : "") +" saving Earth in @TheRealRexCalder's #Verticus";
		}
		return message;
	}
	private void TappedTwitter(GameObject sender) {
		Railrider rr = Railrider.Instance;
		if (null != rr && null != rr.hudComp) {
			rr.hudComp.SpawnSoundOnMenuSelect();
		}
		
		StartCoroutine( TappedTwitterCoroutine(sender) );
	}
	private IEnumerator TappedTwitterCoroutine(GameObject sender) {
		string message = GetTwitterMessage();
		// Without a screenshot, a store link is appended to the text instead.
		if (null == screenshotFullPath) {
			message += " http://itun.es/us/YOUR_SHORT_LINK";
		}
		bool reward;
		string summary;
		bool success;
		
		// The tweet sheet needs both tweeting permission and sheet support. Otherwise, if the user
		// is logged in, postStatusUpdate is called with the same text and screenshot path.
		if (TwitterBinding.canUserTweet() && TwitterBinding.isTweetSheetSupported()) {
			reward = twitterButton.TryGiveReward();
			summary = "Twitter Composer Shown";
			success = true;
			TwitterBinding.showTweetComposer(message, screenshotFullPath);
		} else if (TwitterBinding.isLoggedIn()) {
			reward = twitterButton.TryGiveReward();
			summary = "Twitter Dialog Shown";
			success = true;
			TwitterBinding.postStatusUpdate(message, screenshotFullPath);
		} else {
			reward = twitterButton.isRewardActive;
			summary = "Twitter Unavailable";
			success = false;
		}
		
		Railrider.Instance.StartCoroutine(Railrider.Instance.displayMessage(summary, 3.0f));
		LogEventShare(success, twitterButton.type, reward, summary);
		yield return null;
	}
	
	private void TappedGameCenter(GameObject sender) {
		Railrider rr = Railrider.Instance;
		if (null != rr && null != rr.hudComp) {
			rr.hudComp.SpawnSoundOnMenuSelect();
		}
		
		StartCoroutine( TappedGameCenterCoroutine(sender) );
	}
	private IEnumerator TappedGameCenterCoroutine(GameObject sender) {
		bool reward;
		bool success;
		string summary;
		
		if (GameCenterBinding.isGameCenterAvailable()) {
			reward = gameCenterButton.TryGiveReward();
			success = true;
			summary = "Game Center Opened";
			// Opens the Game Center friends page through its URL scheme.
			Application.OpenURL("gamecenter:/friends");
		} else {
			reward = gameCenterButton.isRewardActive;
			success = false;
			summary = "Game Center Unavailable";
		}
		
		Railrider.Instance.StartCoroutine(Railrider.Instance.displayMessage(summary, 3.0f));
		LogEventShare(success, gameCenterButton.type, reward, summary);
		yield return null;
	}
	
	/// <summary>
	/// Records the tap as an analytics event named Share or Share Failed, with Type, Reward
	/// (Yes/No) and Summary parameters; a null or empty summary is logged as n/a.
	/// </summary>
	private void LogEventShare(bool success, ShareType type, bool reward, string summary) {
		if (string.IsNullOrEmpty(summary)) {
			summary = "n/a";
		}
		Dictionary<string,string> eventDict = new Dictionary<string, string>();
		eventDict.Add("Type", type.ToString());
		eventDict.Add("Reward", (reward ? "Yes" : "No"));
		eventDict.Add("Summary", summary);
		FlurryBinding.logEventWithParameters((success ? "Share" : "Share Failed"), eventDict, false);
	}
}
