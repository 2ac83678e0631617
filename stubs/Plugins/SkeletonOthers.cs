// COMPILE-ONLY SCAFFOLD (to be replaced by the real stand-in): signatures from ../shared/gaps/skeleton/Plugins.cs
// Reference only: the plug-in members the game calls (signatures inferred from the call sites, see plugins.md). Every stand-in body must do what DESIGN.md says.
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
// ---------------- Prime31 ----------------
public static class GameCenterBinding {
  public static bool isGameCenterAvailable() { return false; } public static void authenticateLocalPlayer() {} public static bool isPlayerAuthenticated() { return false; }
  public static string playerAlias() { return null; } public static string playerIdentifier() { return null; }
  public static void loadLeaderboardTitles() {} public static void reportScore(long score, string leaderboardId) {}
  public static void showLeaderboardWithTimeScope(GameCenterLeaderboardTimeScope timeScope) {}
  public static void retrieveScores(bool friendsOnly, GameCenterLeaderboardTimeScope timeScope, int start, int end, string leaderboardId) {}
  public static void retrieveScoresForPlayerId(string playerId, string leaderboardId) {}
  public static void reportAchievement(string identifier, float percentComplete) {}
  public static void showAchievements() {} public static void showCompletionBannerForAchievements() {}
}
public class GameCenterManager : MonoBehaviour {
  public static event Action<string> loadPlayerDataFailed; public static event Action<List<GameCenterPlayer>> playerDataLoaded;
  public static event Action playerAuthenticated; public static event Action<string> playerFailedToAuthenticate; public static event Action playerLoggedOut;
  public static event Action<string> profilePhotoLoaded; public static event Action<string> profilePhotoFailed;
  public static event Action<string> loadCategoryTitlesFailed; public static event Action<List<GameCenterLeaderboard>> categoriesLoaded;
  public static event Action<string> reportScoreFailed; public static event Action<string> reportScoreFinished;
  public static event Action<string> retrieveScoresFailed; public static event Action<List<GameCenterScore>> scoresLoaded;
  public static event Action<string> retrieveScoresForPlayerIdFailed; public static event Action<List<GameCenterScore>> scoresForPlayerIdLoaded;
  public static event Action<string> reportAchievementFailed; public static event Action<string> reportAchievementFinished;
  public static event Action<string> loadAchievementsFailed; public static event Action<List<GameCenterAchievement>> achievementsLoaded;
  public static event Action<string> resetAchievementsFailed; public static event Action resetAchievementsFinished;
  public static event Action<string> retrieveAchievementMetadataFailed; public static event Action<List<GameCenterAchievementMetadata>> achievementMetadataLoaded;
  public static event Action<GameCenterChallenge> localPlayerDidSelectChallengeEvent; public static event Action<GameCenterChallenge> localPlayerDidCompleteChallengeEvent; public static event Action<GameCenterChallenge> remotePlayerDidCompleteChallengeEvent;
}
public class GameCenterScore { public string playerId; public string alias; public int rank; public long value; public string formattedValue; }
public class GameCenterLeaderboard { public string leaderboardId; }
public class GameCenterPlayer {}
public class GameCenterAchievement {}
public class GameCenterAchievementMetadata {}
public class GameCenterChallenge {}
public enum GameCenterLeaderboardTimeScope { Today, Week, AllTime }
public static class StoreKitBinding { public static void requestProductData(string[] productIdentifiers) {} public static void restoreCompletedTransactions() {} }
public class StoreKitManager : MonoBehaviour {
  public static event Action<StoreKitTransaction> productPurchaseAwaitingConfirmationEvent; public static event Action<StoreKitTransaction> purchaseSuccessfulEvent;
  public static event Action<string> purchaseCancelledEvent; public static event Action<string> purchaseFailedEvent;
  public static event Action<string> receiptValidationFailedEvent; public static event Action<string> receiptValidationRawResponseReceivedEvent; public static event Action receiptValidationSuccessfulEvent;
  public static event Action<List<StoreKitProduct>> productListReceivedEvent; public static event Action<string> productListRequestFailedEvent;
  public static event Action<string> restoreTransactionsFailedEvent; public static event Action restoreTransactionsFinishedEvent;
  public static event Action<List<StoreKitDownload>> paymentQueueUpdatedDownloadsEvent;
}
public class StoreKitProduct { public string productIdentifier; public string formattedPrice; public string price; public string currencySymbol; public string currencyCode; }
public class StoreKitTransaction { public string productIdentifier; }
public class StoreKitDownload {}
public static class EtceteraBinding {
  public static void hideActivityView() {} public static void showBezelActivityViewWithLabel(string label) {} public static void showBezelActivityViewWithImage(string label, string imagePath) {}
  public static void askForReview(int launchesUntilPrompt, float hoursUntilFirstPrompt, string title, string message, string iTunesUrl) {}
  public static IEnumerator takeScreenShot(string filename) { yield break; }
  public static void saveImageToPhotoAlbum(string filePath) {}
  public static bool isEmailAvailable() { return false; } public static bool isSMSAvailable() { return false; }
  public static void showMailComposerWithAttachment(string filePathToAttachment, string attachmentMimeType, string attachmentFilename, string toAddress, string subject, string body, bool isHTML) {}
  public static void showSMSComposer(string body) {}
  public static void setUrbanAirshipCredentials(string appKey, string appSecret) {}
  public static void registerForRemoteNotifcations(P31RemoteNotificationType types) {}
  public static void showAlertWithTitleMessageAndButtons(string title, string message, string[] buttons) {}
}
public class EtceteraManager : MonoBehaviour {
  public static event Action dismissingViewControllerEvent; public static event Action imagePickerCancelled; public static event Action<string> imagePickerChoseImage;
  public static event Action<string> alertButtonClicked; public static event Action promptCancelled; public static event Action<string> singleFieldPromptTextEntered; public static event Action<string, string> twoFieldPromptTextEntered;
  public static event Action<string> remoteRegistrationSucceeded; public static event Action<string> remoteRegistrationFailed; public static event Action urbanAirshipRegistrationSucceeded; public static event Action<string> urbanAirshipRegistrationFailed;
  public static event Action<Hashtable> remoteNotificationReceived; public static event Action<string> mailComposerFinished; public static event Action<string> smsComposerFinished;
}
public static class EtceteraTwoBinding {
  public static void scheduleLocalNotification(int secondsFromNow, string text, string action, int badgeCount, string sound, string launchImage) {}
  public static void cancelAllLocalNotifications() {} public static string getInfoPlistValue(string key) { return null; }
  public static void startListeningForExternalScreens(int framerate) {} public static bool isJailBroken() { return false; } public static bool isCracked() { return false; }
}
public class EtceteraTwoManager : MonoBehaviour { public static event Action screenMirroringDidStartEvent; public static event Action screenMirroringDidStopEvent; }
[Flags] public enum P31RemoteNotificationType { None = 0, Badge = 1, Sound = 2, Alert = 4 }
public static class FacebookBinding {
  public static void init(string appId) {} public static void login() {} public static string getAccessToken() { return null; } public static bool isSessionValid() { return false; }
  public static bool canUserUseFacebookComposer() { return false; }
  public static void showFacebookComposer(string message, string imagePath, string link) {}
  public static void showDialog(string dialogType, Dictionary<string, string> options) {}
}
public class FacebookManager : MonoBehaviour {
  public static event Action loginSucceededEvent; public static event Action<string> loginFailedEvent; public static event Action loggedOutEvent; public static event Action<DateTime> accessTokenExtendedEvent; public static event Action sessionInvalidatedEvent;
  public static event Action dialogCompletedEvent; public static event Action<string> dialogCompletedWithUrlEvent; public static event Action dialogDidNotCompleteEvent; public static event Action<string> dialogFailedEvent;
  public static event Action<object> customRequestReceivedEvent; public static event Action<string> customRequestFailedEvent; public static event Action<bool> facebookComposerCompletedEvent;
  public static event Action<string> facebookReauthorizationWithReadPermissionsFailedEvent; public static event Action facebookReauthorizationWithReadPermissionsSucceededEvent;
  public static event Action<string> facebookReauthorizationWithPublishPermissionsFailedEvent; public static event Action facebookReauthorizationWithPublishPermissionsSucceededEvent;
}
public static class TwitterBinding {
  public static void init(string consumerKey, string consumerSecret) {} public static bool isLoggedIn() { return false; } public static void showOauthLoginDialog() {}
  public static bool canUserTweet() { return false; } public static bool isTweetSheetSupported() { return false; }
  public static void showTweetComposer(string status, string pathToImage) {} public static void postStatusUpdate(string status, string pathToImage) {}
}
public class TwitterManager : MonoBehaviour {
  public static event Action loginSucceededEvent; public static event Action<string> loginFailedEvent; public static event Action postSucceededEvent; public static event Action<string> postFailedEvent;
  public static event Action<ArrayList> homeTimelineReceivedEvent; public static event Action<string> homeTimelineFailedEvent; public static event Action<object> requestDidFinishEvent; public static event Action<string> requestDidFailEvent; public static event Action<bool> tweetSheetCompletedEvent;
}
public static class FlurryBinding {
  public static void startSession(string apiKey) {} public static void setSessionReportsOnPauseEnabled(bool enabled) {}
  public static void logEvent(string eventName) {} public static void logEvent(string eventName, bool isTimed) {}
  public static void logEventWithParameters(string eventName, Dictionary<string, string> parameters) {} public static void logEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed) {}
  public static void endTimedEvent(string eventName) {} public static void endTimedEvent(string eventName, Dictionary<string, string> parameters) {}
}
public class FlurryManager : MonoBehaviour {
  public static event Action<string> spaceDidDismissEvent; public static event Action<string> spaceWillLeaveApplicationEvent; public static event Action<Hashtable> spaceDidRewardEvent;
  public static event Action<string> spaceDidFailToRenderEvent; public static event Action<string> spaceDidReceiveAdEvent; public static event Action<string> spaceDidFailToReceiveAdEvent;
}
public static class ChartBoostBinding { public static void init(string appId, string appSignature) {} public static void cacheMoreApps() {} public static bool hasCachedInterstitial(string location) { return false; } public static void cacheInterstitial(string location) {} public static void showInterstitial(string location) {} }
public class ChartBoostManager : MonoBehaviour {
  public static event Action<string> didFailToLoadInterstitialEvent; public static event Action<string> didDismissInterstitialEvent; public static event Action<string> didCloseInterstitialEvent; public static event Action<string> didClickInterstitialEvent; public static event Action<string> didCacheInterstitialEvent;
  public static event Action didFailToLoadMoreAppsEvent; public static event Action<string> didFinishMoreAppsEvent; public static event Action didCacheMoreAppsEvent;
}
public class iCloudManager : MonoBehaviour {
  public class iCloudDocument {}
  public static event Action<ArrayList> keyValueStoreDidChangeEvent; public static event Action entitlementsMissingEvent; public static event Action<List<iCloudDocument>> documentStoreUpdatedEvent;
}
namespace P31 { internal class Marker {} }
namespace P31RestKit { internal class Marker {} }
namespace Prime31 {
  public enum HTTPVerb { GET, POST, PUT, DELETE }
  public class Facebook { public static Facebook instance { get { return null; } } public void graphRequest(string path, HTTPVerb verb, Action<string, object> completionHandler) {} }
}
// ---------------- Tapjoy ----------------
public static class TapjoyBinding { public static void init(string appId, string secretKey, bool enableLogging) {} public static void setVideoCacheCount(int count) {} public static void getTapPoints() {} public static void showOffers() {} public static void spendTapPoints(int points) {} }
public class TapjoyManager : MonoBehaviour {
  public static event Action<Hashtable> featuredAppDidLoadEvent; public static event Action<int> tapPointsReceivedEvent; public static event Action receiveTapPointsFailedEvent; public static event Action<int> tapPointsSpentEvent; public static event Action spendTapPointsFailedEvent;
  public static event Action videoAdBeganEvent; public static event Action videoAdClosedEvent; public static event Action viewClosedEvent; public static event Action<int> tappointsEarnedEvent; public static event Action didReceiveAdEvent; public static event Action<string> didFailToReceiveAdEvent;
}
// ---------------- AdColony ----------------
public class AdColony : MonoBehaviour {
  public delegate void VideoStartedDelegate(); public delegate void VideoFinishedDelegate(); public delegate void V4VCResultDelegate(bool success, string name, int amount);
  public VideoStartedDelegate OnVideoStarted; public VideoFinishedDelegate OnVideoFinished; public V4VCResultDelegate OnV4VCResult;
  public static void Configure(string appVersion, string appId, params string[] zoneIds) {}
  public static bool IsV4VCAvailable(string zoneId) { return false; } public static bool IsVideoAvailable(string zoneId) { return false; }
  public static void ShowV4VC(bool popupResult, string zoneId) {} public static void ShowVideoAd(string zoneId) {}
}
// ---------------- Interpolate ----------------
public class Interpolate {
  public enum EaseType { Linear, EaseInQuad, EaseOutQuad, EaseInOutQuad, EaseInCubic, EaseOutCubic, EaseInOutCubic, EaseInQuart, EaseOutQuart, EaseInOutQuart, EaseInQuint, EaseOutQuint, EaseInOutQuint, EaseInSine, EaseOutSine, EaseInOutSine, EaseInExpo, EaseOutExpo, EaseInOutExpo, EaseInCirc, EaseOutCirc, EaseInOutCirc }
  public delegate float Function(float a, float b, float c, float d);
  public static Function Ease(EaseType type) { return null; }
  public static Vector3 Ease(Function ease, Vector3 start, Vector3 distance, float elapsedTime, float duration) { return start; } // public here, private in the wiki listing
}
namespace Badge { internal class Marker {} }

