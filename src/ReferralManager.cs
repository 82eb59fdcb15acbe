/*
 * Runs the invite-a-friend flow through Firebase Dynamic Links and PlayfabManager. Once both
 * PlayFab login and Firebase readiness have been signalled, in either order, it raises the awaited
 * referral count and builds a short invitation link carrying the player's PlayFab id.
 * sendInvitationLink shares that link through an Android send intent. An incoming link starts a
 * coroutine that waits for login and an advertising id, and it registers the referrer only for the
 * first link handled and only within 24 hours of account creation. Opening the main menu or the
 * shop compares the server's referred count with the local one and pays a coin reward.
 */
using UnityEngine;
using System.Collections;
using Firebase.Analytics;
using Firebase.DynamicLinks;
using System;

public class ReferralManager : Singleton<ReferralManager>
{
    /// <summary>
    /// Stays null until the short-link task succeeds, and hasInvitationLink reports on it.
    /// </summary>
    private Uri invitationLink;

    /// <summary>
    /// setup runs from whichever of onLoggedIn or onFirebaseReady arrives while the other flag is
    /// already set.
    /// </summary>
    private bool firebaseReady;
    private bool loggedIn;

    /// <summary>
    /// referredCount counts referrals already rewarded locally; awaitingReferral rises by 3 per
    /// created link and caps how many rewards are checked for; referralTimesStarted counts
    /// incoming-link coroutines that got past their waits.
    /// </summary>
    private PersistedValue referredCount = new PersistedValue(PersistedKey.REFERRED_COUNT, 0);
    private PersistedValue awaitingReferral = new PersistedValue(PersistedKey.AWAITING_REFERRAL, 0);
    private PersistedValue referralTimesStarted = new PersistedValue(PersistedKey.REFERRAL_TIMES_STARTED, 0);


    public void initialise()
    {

    }

    private void Awake()
    {
        // Reward checks run on login and each time the main menu or the shop opens.
        Singleton<PlayfabManager>.Instance.onLoggedIn += this.onLoggedIn;

        Singleton<GlobalCallbacksManager>.Instance.onMainMenuOpened += checkForReward;
        Singleton<GlobalCallbacksManager>.Instance.onShopOpened += checkForReward;

    }

    /// <summary>
    /// Matches the two-GameObject signature of the menu and shop events, and ignores both
    /// arguments.
    /// </summary>
    private void checkForReward(GameObject arg1, GameObject arg2)
    {
        checkForReward();
    }

    private void checkForReward()
    {
        if(!Singleton<PlayfabManager>.Instance.isLoggedIn())
        {
            return;
        }

        // The server is asked only while fewer referrals have been rewarded than are awaited; for
        // example, after one link (3 awaited) and 3 rewards, no request is made.
        if(awaitingReferral.getValue() <= referredCount.getValue())
        {
            return;
        }

        Singleton<PlayfabManager>.Instance.getReferredCount((count) =>
        {
            // At most one referral is credited per check, even when the server count is several
            // higher; later menu or shop openings credit the rest one at a time.
            if(count > referredCount.getValue())
            {
                friendReferralSuccesful();
            }
        });

    }

    private void friendReferralSuccesful()
    {
        // The local count is raised before the coins are added and the dialog is shown.
        referredCount.setValue(referredCount.getValue() + 1);
        Singleton<CurrencyManager>.Instance.AddCoins(Singleton<RemoteConfigManager>.Instance.getReferralReward());
        mCoinsEarnedDialogController.show(Singleton<RemoteConfigManager>.Instance.getReferralReward(), "Reward for inviting your friend");
        Singleton<AnalyticsManager>.Instance.referredPlayerCompleted();
    }

    private void onLoggedIn()
    {
        // The check runs before loggedIn is set, but it tests PlayfabManager's own login state,
        // not this flag.
        checkForReward();
        loggedIn = true;

        if (firebaseReady && loggedIn)
            setup();
    }

    public void onFirebaseReady()
    {
        DynamicLinks.DynamicLinkReceived += OnDynamicLinkReceived;

        firebaseReady = true;
        if(firebaseReady && loggedIn)
            setup();
    }

    void setup()
    {
        Debug.Log("REFERR setup");
        createInvitationLink();
    }


    void OnDynamicLinkReceived(object sender, ReceivedDynamicLinkEventArgs e)
    {
        Debug.Log("REFERR link");
        StartCoroutine(registerReferralRoutine(e));
        
    }


    System.Collections.IEnumerator registerReferralRoutine(ReceivedDynamicLinkEventArgs dynamicLinkEventArgs)
    {

        // Waits 10 seconds first, then polls every 3 seconds until onLoggedIn has set loggedIn.
        yield return new WaitForSecondsRealtime(10f);
        while (!loggedIn)
        {
            yield return new WaitForSecondsRealtime(3f);
        }

        Debug.Log("REFERR link 2");

        string adId = null;
        // When the request is not supported, hasAdId is false and the loop below is skipped with
        // adId left null. Otherwise the loop polls every 5 seconds until the callback stores an
        // id.
        bool hasAdId =  Application.RequestAdvertisingIdentifierAsync(
           (string advertisingId, bool trackingEnabled, string error) =>
           {
               Debug.Log("REFERR advId " + advertisingId + " " + trackingEnabled + " " + error);
               adId = advertisingId;
           }
       );

        while (hasAdId && adId == null)
        {
            yield return new WaitForSecondsRealtime(5f);
        }
        // The counter rises for every link that reaches this point, so only the first link ever
        // handled can pass the check below.
        referralTimesStarted.setValue(referralTimesStarted.getValue() + 1);
        string url = dynamicLinkEventArgs.ReceivedDynamicLink.Url.OriginalString;
        // Account age is the secure current time minus the PlayFab creation time, and it must be
        // under 24 hours.
        if (url.Contains("invdb=") && referralTimesStarted.getValue() == 1 && Singleton<TimeManager>.Instance.GetSecureDate() - Singleton<PlayfabManager>.Instance.getCreatedTime() < new TimeSpan(24,0,0))
        {
            Debug.Log("REFERR link 3");
            // Example: a URL ending in "?invdb=ABC123." yields "ABC123", the text after "invdb="
            // up to the next dot.
            string playfabId = url.Substring(url.IndexOf("invdb=") + 6);
            playfabId = playfabId.Substring(0, playfabId.IndexOf("."));

            Singleton<PlayfabManager>.Instance.registerReferral(playfabId, adId);
            Singleton<AnalyticsManager>.Instance.wasReferred();
        }
    }

    private void createInvitationLink()
    {
        // Each call allows up to three more rewards in checkForReward.
        awaitingReferral.setValue(awaitingReferral.getValue() + 3);

        DynamicLinkComponents components = new DynamicLinkComponents(
           new System.Uri("https://clonearmies.example/clone-armies?invdb=" + Singleton<PlayfabManager>.Instance.getPlayfabId() + "."),
           "clonearmies.page.link")
        {
            IOSParameters = new IOSParameters("com.clonearmies.belrevo"),
            AndroidParameters = new AndroidParameters("com.clonearmies.belrevo"),
        };
        components.AndroidParameters.MinimumVersion = 134;
        components.IOSParameters.AppStoreId = "YOUR_APP_STORE_ID";

        components.SocialMetaTagParameters = new SocialMetaTagParameters()
        {
            Title = "Clone Armies",
            ImageUrl = new Uri("http://images.example/api/clonearmies/featureGraphics.png"),
            Description = "Join me playing Clone Armies."
        };

        components.GoogleAnalyticsParameters = new GoogleAnalyticsParameters()
        {
            Campaign = "referral"
        };

        Debug.Log("LONG LINK - " + components.LongDynamicLink);
        // If the task is cancelled or faulted, the link stays null, so hasInvitationLink keeps
        // returning false.
        DynamicLinks.GetShortLinkAsync(components.LongDynamicLink).ContinueWith(task => {
            if (task.IsCanceled)
            {
                Debug.LogError("SHORT LINK - was canceled.");
                return;
            }
            if (task.IsFaulted)
            {
                Debug.LogError("SHORT LINK - encountered an error: " + task.Exception);
                return;
            }
            // Short Link has been created.
            ShortDynamicLink shortLink = task.Result;

            invitationLink = shortLink.Url;
        });
    }

    public bool hasInvitationLink()
    {
        return this.invitationLink != null;
    }

    /// <summary>
    /// Works only on Android through Unity's Java bridge. It builds an ACTION_SEND plain-text
    /// intent with the link in its text and starts a system chooser from the current Unity
    /// activity. The text calls invitationLink.ToString(), so hasInvitationLink should be true
    /// first.
    /// </summary>
    public void sendInvitationLink()
    {
        Singleton<AnalyticsManager>.Instance.referredPlayer();
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "Clone Armies");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), "Join me playing Clone Armies - " + this.invitationLink.ToString());
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Invite friend");
        currentActivity.Call("startActivity", chooser);
    }



}
