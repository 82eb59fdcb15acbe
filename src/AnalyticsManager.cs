/*
 * Forwards game events to Firebase Analytics once Firebase reports its dependencies available.
 * init subscribes handlers to the global callbacks, some of them through a delayed Invoker call,
 * while other managers call the public methods directly. Every handler checks firebaseReady, which
 * only the Awake continuation sets, so events raised before that are dropped rather than queued.
 * Match results also update a rating user property and log one-time rating milestones kept in
 * persisted flags.
 */
using Firebase;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.Purchasing;

public class AnalyticsManager : Singleton<AnalyticsManager>
{
    /// <summary>
    /// False until the dependency check in Awake returns Available, and never reset to false
    /// afterwards.
    /// </summary>
    private bool firebaseReady;

    public bool isFirebaseReady()
    {
        return firebaseReady;
    }

    /// <summary>
    /// Each call adds every handler again, so calling init twice would log each event twice. The
    /// three enter events go through Invoker.InvokeDelayed with a delay of 5 before logging.
    /// </summary>
    public void init()
    {
        GlobalCallbacksManager.Instance.onSkirmishRankedEnded += multiplayerMatchEnded;
        GlobalCallbacksManager.Instance.onMultiplayerEnter += () => Invoker.InvokeDelayed(new Invokable(multiplayerEnter), 5);
        GlobalCallbacksManager.Instance.onScenarioEnter += () => Invoker.InvokeDelayed(new Invokable(scenarioEnter), 5);
        GlobalCallbacksManager.Instance.onMainMenuOpened += (a, b) => Invoker.InvokeDelayed(new Invokable(mainMenuEnter), 5);

        GlobalCallbacksManager.Instance.onUnitUpgradedShop += unitUpgraded;
        GlobalCallbacksManager.Instance.onQuestSkipped += questSkipped;
        GlobalCallbacksManager.Instance.onQuestRewardCollected += questRewardCollected;
        GlobalCallbacksManager.Instance.onQuestCompleted += questCompleted;
        GlobalCallbacksManager.Instance.onMissionCompleted += missionCompleted;

        GlobalCallbacksManager.Instance.onCapsulePurchaseClicked += capsulePurchaseClicked;
        GlobalCallbacksManager.Instance.onCapsulePurchased += capsulePurchased;
        GlobalCallbacksManager.Instance.onCapsulePurchaseUnsuccesful += capsulePurchaseUnsuccesful;
        GlobalCallbacksManager.Instance.onCapsuleUnlockUnsuccesful += capsuleUnlockUnsuccesful;
        GlobalCallbacksManager.Instance.onBaseCapsuleUnlock += capsuleUnlocked;
    }

    void Awake()
    {
        // On success this marks Firebase ready and notifies ReferralManager. On any other status
        // only an error is logged and firebaseReady stays false, so all logging in this class
        // stays off.
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
        {
            var dependencyStatus = task.Result;
            if (dependencyStatus == DependencyStatus.Available)
            {
                Debug.Log("Firebase ready!");
                firebaseReady = true;
                ReferralManager.Instance.onFirebaseReady();
            }
            else
            {
                Debug.LogError(
                  "Could not resolve all Firebase dependencies: " + dependencyStatus);
            }
        });
    }

    void Start()
    {
    }

    private void mainMenuEnter()
    {
        if (!firebaseReady)
            return;
        FirebaseAnalytics.LogEvent("mainMenuEnter");
    }

    private void scenarioEnter()
    {
        if (!firebaseReady)
            return;
        FirebaseAnalytics.LogEvent("scenarioEnter");
    }

    private void multiplayerEnter()
    {
        if (!firebaseReady)
            return;

        FirebaseAnalytics.LogEvent("multiplayerEnter");
    }

    private void unitUpgraded(int id, int price, int level)
    {
        if (!firebaseReady)
            return;

        FirebaseAnalytics.LogEvent("unitUpgraded",
            new Parameter("unitId", id),
            new Parameter("level", level));
    }

    private void questSkipped(string obj)
    {
        if (!firebaseReady)
            return;

        FirebaseAnalytics.LogEvent("questSkipped",
          "questName",
           obj);
    }

    private void questRewardCollected()
    {
        if (!firebaseReady)
            return;

        FirebaseAnalytics.LogEvent("questRewardCollected");
    }

    private void questCompleted(string obj)
    {
        if (!firebaseReady)
            return;

        FirebaseAnalytics.LogEvent("questCompleted");
    }

    /// <summary>
    /// Logs the unlock price as an integer parameter, unlike the capsule events below, which send
    /// the capsule string.
    /// </summary>
    private void capsuleUnlocked(int price)
    {
        if (!firebaseReady)
            return;

        FirebaseAnalytics.LogEvent("capsuleUnlocked",
          "price",
           price);
    }

    private void capsulePurchaseClicked(string cps)
    {
        if (!firebaseReady)
            return;

        FirebaseAnalytics.LogEvent("capsulePurchaseClicked",
          "capsule",
           cps);
    }

    private void capsulePurchased(string cps)
    {
        if (!firebaseReady)
            return;

        FirebaseAnalytics.LogEvent("capsulePurchased",
          "capsule",
           cps);
    }

    private void capsulePurchaseUnsuccesful(string cps)
    {
        if (!firebaseReady)
            return;

        FirebaseAnalytics.LogEvent("capsulePurchaseUnsuccesful",
          "capsule",
           cps);
    }

    private void capsuleUnlockUnsuccesful(string cps)
    {
        if (!firebaseReady)
            return;

        FirebaseAnalytics.LogEvent("capsuleUnlockUnsuccesful",
          "capsule",
           cps);
    }

    /// <summary>
    /// The referral methods are called directly rather than through init's subscriptions, and they
    /// likewise drop events silently until Firebase is ready.
    /// </summary>
    public void referredPlayer()
    {
        if (!firebaseReady)
            return;

        FirebaseAnalytics.LogEvent("playerReferral");
    }

    public void referredPlayerCompleted()
    {
        if (!firebaseReady)
            return;

        FirebaseAnalytics.LogEvent("playerReferralCollectedReward");
    }

    public void wasReferred()
    {
        if (!firebaseReady)
            return;

        FirebaseAnalytics.LogEvent("wasReferred");
    }

    public void referralDialogShown()
    {
        if (!firebaseReady)
            return;

        FirebaseAnalytics.LogEvent("referralDialogShown");
    }

    /// <summary>
    /// Only a first completion (previousStars 0) logs a milestone event. The Prolog, Bladefury and
    /// Dalvorix missions get named events, and any other id gets a generated one; for example, id 7
    /// gives mission7CompletedFirstTime. The per-mission Completed event with the clone count is
    /// logged on every completion, first or not.
    /// </summary>
    private void missionCompleted(int previousStars, int stars, int missionId, int clones)
    {
        if (previousStars == 0 && missionId == (int)LevelsProgressManager.MissionIndex.Prolog && firebaseReady)
            FirebaseAnalytics.LogEvent("prologCompleted");

        else if (previousStars == 0 && missionId == (int)LevelsProgressManager.MissionIndex.Bladefury && firebaseReady)
            FirebaseAnalytics.LogEvent("bladefuryCompleted");

        else if (previousStars == 0 && missionId == (int)LevelsProgressManager.MissionIndex.Dalvorix && firebaseReady)
            FirebaseAnalytics.LogEvent("singleplayerCompleted");

        else if (previousStars == 0 && firebaseReady)
            FirebaseAnalytics.LogEvent("mission" + missionId + "CompletedFirstTime");

        if (firebaseReady)
            FirebaseAnalytics.LogEvent("mission" + missionId + "Completed",
                "cloneCount", clones);
    }

    /// <summary>
    /// Updates the rating property first, then logs the result and the time. It then logs one event
    /// per defend clone, per attack clone and per slot entry, and finally the layout id. Each
    /// per-item event name ends with the result's string form, so the names split by outcome; clone
    /// id 3 is sent as clone3 and slot content 5 as eq5.
    /// </summary>
    public void multiplayerMatchEnded(GlobalCallbacksManager.SkirmishMatchResultData data)
    {
        ratingChanged();

        if (firebaseReady)
            FirebaseAnalytics.LogEvent("mpResult",
                "result", data.result.ToString());

        if (firebaseReady)
            FirebaseAnalytics.LogEvent("mpMatchTime",
                "time", data.time);

        foreach (int i in data.clonesUsedDefend)
        {
            if (firebaseReady)
                FirebaseAnalytics.LogEvent("mpCloneUsedDefend" + data.result.ToString(),
                    "clone", "clone" + i);
        }

        foreach (int i in data.clonesUsedAttack)
        {
            if (firebaseReady)
                FirebaseAnalytics.LogEvent("mpCloneUsedAttack" + data.result.ToString(),
                    "clone", "clone" + i);
        }

        foreach (int i in data.cloneBase.SlotContent)
        {
            if (firebaseReady)
                FirebaseAnalytics.LogEvent("mpEquipmentUsed" + data.result.ToString(),
                    "equipment", "eq" + i);
        }

        // When Firebase is ready, data.cloneBase and its layout must be non-null or this line
        // throws.
        if (firebaseReady)
            FirebaseAnalytics.LogEvent("mpLayoutUsed" + data.result.ToString(),
                "layout", "id" + data.cloneBase.getLayout().getId());
    }

    /// <summary>
    /// Reads the rating before the ready check, then stores it as the string user property ratingN.
    /// </summary>
    private void ratingChanged()
    {
        int val = SkirmishRatingManager.Instance.getRating();

        if (!firebaseReady)
            return;

        FirebaseAnalytics.SetUserProperty("ratingN", string.Empty + val);

        // The else-if chain logs at most one milestone per call: the lowest one whose persisted
        // flag is unset. For example, a rating of 350 with no flags set logs achieved100Rating now
        // and achieved300Rating on the next call. Each flag is set right after its event, so a
        // milestone is logged only once while its flag persists.
        if (val >= 100 && !new PersistedValue(PersistedKey.ACHIEVED_100RAT, 0).getBool())
        {
            FirebaseAnalytics.LogEvent("achieved100Rating");
            new PersistedValue(PersistedKey.ACHIEVED_100RAT, 0).setBool(true);
        }
        else if (val >= 300 && !new PersistedValue(PersistedKey.ACHIEVED_300RAT, 0).getBool())
        {
            FirebaseAnalytics.LogEvent("achieved300Rating");
            new PersistedValue(PersistedKey.ACHIEVED_300RAT, 0).setBool(true);
        }
        else if (val >= 500 && !new PersistedValue(PersistedKey.ACHIEVED_500RAT, 0).getBool())
        {
            FirebaseAnalytics.LogEvent("achieved500Rating");
            new PersistedValue(PersistedKey.ACHIEVED_500RAT, 0).setBool(true);
        }
        else if (val >= 750 && !new PersistedValue(PersistedKey.ACHIEVED_750RAT, 0).getBool())
        {
            FirebaseAnalytics.LogEvent("achieved750Rating");
            new PersistedValue(PersistedKey.ACHIEVED_750RAT, 0).setBool(true);
        }
        else if (val >= 1000 && !new PersistedValue(PersistedKey.ACHIEVED_1000RAT, 0).getBool())
        {
            FirebaseAnalytics.LogEvent("achieved1000Rating");
            new PersistedValue(PersistedKey.ACHIEVED_1000RAT, 0).setBool(true);
        }
        else if (val >= 1500 && !new PersistedValue(PersistedKey.ACHIEVED_1500RAT, 0).getBool())
        {
            FirebaseAnalytics.LogEvent("achieved1500Rating");
            new PersistedValue(PersistedKey.ACHIEVED_1500RAT, 0).setBool(true);
        }
    }

    /// <summary>
    /// Sends the value under revenue exactly as given in cents, with no conversion.
    /// </summary>
    public void logAdRevenue(int cents)
    {
        if (!firebaseReady)
            return;

        FirebaseAnalytics.LogEvent("adCompleted",
          "revenue",
           cents);
    }

    /// <summary>
    /// Parses the purchased product's receipt JSON into Receipt, then its Payload string into
    /// PayloadAndroid. Any parse exception is caught, and only its stack trace is logged.
    /// </summary>
    public void logIAP(PurchaseEventArgs e)
    {
        try
        {
            var receipt = JsonUtility.FromJson<Receipt>(e.purchasedProduct.receipt);
            var payload = JsonUtility.FromJson<PayloadAndroid>(receipt.Payload);

        }
        catch (System.Exception e2)
        {
            Debug.LogError(e2.StackTrace);
        }
    }

    public void logErrorEvent(string message)
    {
        if (!firebaseReady)
            return;

        FirebaseAnalytics.LogEvent("error",
          "message",
           message);
    }

    public void setTestingDimension(string value)
    {
    }

    /// <summary>
    /// The public field names are the keys JsonUtility matches when reading the receipt JSON, and
    /// the parameterless constructor starts every field as an empty string.
    /// </summary>
    public class Receipt
    {
        public string Store, TransactionID, Payload;

        public Receipt()
        {
            this.Store = this.TransactionID = this.Payload = string.Empty;
        }

        public Receipt(string store, string transactionID, string payload)
        {
            this.Store = store;
            this.TransactionID = transactionID;
            this.Payload = payload;
        }

    }

    /// <summary>
    /// Holds the json and signature strings that JsonUtility reads from the receipt's Payload.
    /// </summary>
    public class PayloadAndroid
    {
        public string json, signature;

        public PayloadAndroid()
        {
            json = signature = string.Empty;
        }

        public PayloadAndroid(string _json, string _signature)
        {
            json = _json;
            signature = _signature;
        }

    }
}
