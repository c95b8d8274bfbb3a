// Stand-ins for the phone's services: the Prime31 plug-ins (billing, alerts, AdMob, Play Games,
// cloud messaging), FlurryAndroid, PlayHavenManager and the FBManager share component. Called
// members only; what the player would see is printed. Billing answers unpaid unless a test's own
// call makes it pay.
using System;
using System.Collections.Generic;
using System.Linq;
using Prime31;
using UnityEngine;

namespace Prime31
{
    public class IAPProduct
    {
        public string productId;
    }
}

namespace UnityEngine
{
    static class Services
    {
        internal static void Reset()
        {
            IAP.known.Clear();
            IAP.paid.Clear();
            AdMobAndroid.banner = false;
            AdMobAndroidManager.interstitialReceivedAdEvent = null;
            GPGManager.authenticationSucceededEvent = GPGManager.authenticationFailedEvent = null;
            GPGManager.userSignedOutEvent = null;
            PlayGameServices.failSignIn = false;
            PlayGameServices.best.Clear();
            PlayGameServices.unlocked.Clear();
            GoogleCloudMessagingManager.registrationSucceededEvent = null;
        }
    }
}

/// <summary>Billing: remembers the ids it was asked for; a purchase pays only where a test said so.</summary>
public static class IAP
{
    internal static readonly HashSet<string> known = new HashSet<string>(), paid = new HashSet<string>();

    public static void init(string androidPublicKey) => Engine.Print("billing started");

    public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
    {
        known.UnionWith(androidSkus);
        // The handler runs before this call returns, with products holding only their id, whereas
        // the Prime31 plug-in answers later with the store's title, price and description.
        completionHandler(androidSkus.Select(id => new IAPProduct { productId = id }).ToList());
    }

    public static void purchaseConsumableProduct(string productId, Action<bool> completionHandler) =>
        completionHandler(Purchase(productId));

    public static void purchaseNonconsumableProduct(string productId, Action<bool> completionHandler) =>
        completionHandler(Purchase(productId));

    public static void restoreCompletedTransactions(Action<string> completionHandler)
    {
        foreach (var id in paid.Where(known.Contains)) completionHandler(id);
    }

    /// <summary>For a test's own use only: purchases of this remembered product pay from now on.</summary>
    public static void PayForTest(string productId) => paid.Add(productId);

    static bool Purchase(string productId)
    {
        Engine.Print("purchase " + productId);
        return known.Contains(productId) && paid.Contains(productId);
    }
}

public static class GoogleIAB
{
    /// <summary>Nothing is owned on the stand-in, so there is nothing to consume.</summary>
    public static void consumeProduct(string sku)
    {
    }
}

public static class EtceteraAndroid
{
    public static void showAlert(string title, string message, string positiveButton) =>
        Engine.Print($"alert {title}: {message} [{positiveButton}]");

    public static void askForReview(int launchesUntilPrompt, int hoursUntilFirstPrompt, int hoursBetweenPrompts, string title, string message, bool isAmazonAppStore) =>
        Engine.Print($"review prompt {title}: {message}");
}

public enum AdMobAndroidAd { phone320x50 }

public enum AdMobAdPlacement { TopCenter }

public static class AdMobAndroid
{
    internal static bool banner;

    /// <summary>
    /// Empty here; the plug-in sets up AdMob with this id.
    /// </summary>
    public static void init(string publisherId)
    {
    }

    public static void createBanner(string adUnitId, AdMobAndroidAd type, AdMobAdPlacement placement)
    {
        banner = true;
        Engine.Print("banner shown");
    }

    public static void destroyBanner()
    {
        if (banner) Engine.Print("banner removed");
        banner = false;
    }

    public static void requestInterstital(string adUnitId)
    {
        Engine.Print("interstitial requested");
        AdMobAndroidManager.interstitialReceivedAdEvent?.Invoke();
    }

    public static void displayInterstital() => Engine.Print("interstitial shown");
}

public static class AdMobAndroidManager
{
    public static Action interstitialReceivedAdEvent;
}

public static class GPGManager
{
    public static Action<string> authenticationSucceededEvent, authenticationFailedEvent;
    public static Action userSignedOutEvent;
}

public enum GPGLeaderboardTimeScope { AllTime }

public class GPGPlayerInfo
{
}

/// <summary>Play Games: signs in, keeps each leaderboard's best score and the unlocked achievements.</summary>
public static class PlayGameServices
{
    internal static bool failSignIn;
    internal static readonly Dictionary<string, long> best = new Dictionary<string, long>();
    internal static readonly HashSet<string> unlocked = new HashSet<string>();

    /// <summary>
    /// Empty here, so no connection to Play Games is made.
    /// </summary>
    public static void init(string clientId, bool requestAppStateScope, bool fetchMetadataAfterAuthentication, bool pauseUnityWhileShowingFullScreenViews)
    {
    }

    /// <summary>
    /// An empty player info, without the signed-in player's details that the plug-in gives.
    /// </summary>
    public static GPGPlayerInfo getLocalPlayerInfo() => new GPGPlayerInfo();

    public static void authenticate()
    {
        if (failSignIn) GPGManager.authenticationFailedEvent?.Invoke("sign-in failed");
        else GPGManager.authenticationSucceededEvent?.Invoke("player");
    }

    /// <summary>For a test's own use only: the next sign-ins fail.</summary>
    public static void FailSignInForTest() => failSignIn = true;

    public static void submitScore(string leaderboardId, long score) =>
        best[leaderboardId] = Math.Max(score, best.GetValueOrDefault(leaderboardId));

    public static void showLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope) =>
        Engine.Print($"leaderboard {leaderboardId}: best {best.GetValueOrDefault(leaderboardId)}");

    public static void unlockAchievement(string achievementId)
    {
        if (unlocked.Add(achievementId)) Engine.Print("achievement unlocked " + achievementId);
    }
}

public static class GoogleCloudMessaging
{
    /// <summary>No notifications arrive on the stand-in.</summary>
    public static void checkForNotifications()
    {
    }

    public static void register(string gcmSenderId) =>
        GoogleCloudMessagingManager.registrationSucceededEvent?.Invoke("regid-" + gcmSenderId);
}

public static class GoogleCloudMessagingManager
{
    public static Action<string> registrationSucceededEvent;
}

public static class FlurryAndroid
{
    public static void onStartSession(string apiKey, bool initializeInAppPurchaseTracking, bool enableTestAds) =>
        Engine.Print("analytics session started");
}

public class PlayHavenManager
{
    public static readonly PlayHavenManager instance = new PlayHavenManager();

    public void ContentRequest(string placement) => Engine.Print("more games requested: " + placement);
}

/// <summary>The Facebook share component.</summary>
public class FBManager : MonoBehaviour
{
    public void shareButton() => Engine.Print("shared on Facebook");
}
