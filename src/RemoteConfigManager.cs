/*
 * Serves tunable game values from Firebase Remote Config, backed by built-in defaults. initialise
 * starts a coroutine that waits for Firebase, registers each key's default, marks the manager
 * ready, then fetches remote values and activates them only if the fetch succeeds. Before ready,
 * the bool and reward getters return local defaults and the capsule getters return 0. After ready,
 * every getter reads Firebase, which returns the registered default until fetched values are
 * activated. Each key and its fallback share one nested RemoteConfigValue, so the defaults table
 * and the getter fallbacks read the same value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Firebase.RemoteConfig;
using System;

public class RemoteConfigManager : Singleton<RemoteConfigManager> {

    /// <summary>
    /// Set once defaults are registered, and checked by every getter to choose between Firebase and
    /// the local defaults.
    /// </summary>
    private bool ready = false;
    private bool fetched = false;

    /// <summary>
    /// The numeric defaults are boxed ints that the getters unbox with (int) casts, so turning one
    /// into a long or another type would make that cast throw.
    /// </summary>
    private readonly RemoteConfigValue SHOW_VIDEO = new RemoteConfigValue("showVideo", false);
    private readonly RemoteConfigValue SHOW_VIDEO_CAPSULE_UNLOCK = new RemoteConfigValue("showVideoCapsuleUnlock", false);
    private readonly RemoteConfigValue VIDEO_REWARD = new RemoteConfigValue("videoReward", 30);
    private readonly RemoteConfigValue SHOW_SURVEY = new RemoteConfigValue("showSurvey", true);
    private readonly RemoteConfigValue REFERRAL_REWARD = new RemoteConfigValue("referralReward", 150);
    private readonly RemoteConfigValue SKIRMISH_WIN_REWARD = new RemoteConfigValue("multiWinReward", 20);
    private readonly RemoteConfigValue SKIRMISH_DEFEAT_REWARD = new RemoteConfigValue("multiDefeatReward", 10);
    private readonly RemoteConfigValue OPENING_TIME_CAPSULE1 = new RemoteConfigValue("capsuleOpenTime1", 0);
    private readonly RemoteConfigValue OPENING_TIME_CAPSULE2 = new RemoteConfigValue("capsuleOpenTime2", 0);
    private readonly RemoteConfigValue OPENING_TIME_CAPSULE3 = new RemoteConfigValue("capsuleOpenTime3", 0);
    private readonly RemoteConfigValue PRICE_CAPSULE3 = new RemoteConfigValue("capsulePrice3", 0);
    private readonly RemoteConfigValue PRICE_CAPSULE4 = new RemoteConfigValue("capsulePrice4", 0);
    private readonly RemoteConfigValue PRICE_CAPSULE5 = new RemoteConfigValue("capsulePrice5", 0);
    private readonly RemoteConfigValue PRICE_CAPSULE6 = new RemoteConfigValue("capsulePrice6", 0);

    public void initialise() {
        StartCoroutine(fetchValues());
    }

    private IEnumerator fetchValues() {

        Debug.Log("REM CONFIG - 1");

        // Polls once per frame, because registering defaults below needs Firebase to be ready
        // first.
        while (!Singleton<AnalyticsManager>.Instance.isFirebaseReady()) {
            yield return null;
        }

        Debug.Log("REM CONFIG - 2");

        // Registered before ready is set, so a getter never reads a key that has no default.
        FirebaseRemoteConfig.SetDefaults(new Dictionary<string, object>() {
                { SHOW_VIDEO.getKey(), SHOW_VIDEO.getDefaultValue() },
                { SHOW_VIDEO_CAPSULE_UNLOCK.getKey(), SHOW_VIDEO_CAPSULE_UNLOCK.getDefaultValue() },
                { SHOW_SURVEY.getKey(), SHOW_SURVEY.getDefaultValue() },
                { VIDEO_REWARD.getKey(), VIDEO_REWARD.getDefaultValue() },
                { REFERRAL_REWARD.getKey(), REFERRAL_REWARD.getDefaultValue() },
                { OPENING_TIME_CAPSULE1.getKey(), OPENING_TIME_CAPSULE1.getDefaultValue() },
                { OPENING_TIME_CAPSULE2.getKey(), OPENING_TIME_CAPSULE2.getDefaultValue() },
                { OPENING_TIME_CAPSULE3.getKey(), OPENING_TIME_CAPSULE3.getDefaultValue() },
                { PRICE_CAPSULE3.getKey(), PRICE_CAPSULE3.getDefaultValue() },
                { PRICE_CAPSULE4.getKey(), PRICE_CAPSULE4.getDefaultValue() },
                { PRICE_CAPSULE5.getKey(), PRICE_CAPSULE5.getDefaultValue() },
                { PRICE_CAPSULE6.getKey(), PRICE_CAPSULE6.getDefaultValue() },
                { SKIRMISH_WIN_REWARD.getKey(), SKIRMISH_WIN_REWARD.getDefaultValue() },
                { SKIRMISH_DEFEAT_REWARD.getKey(), SKIRMISH_DEFEAT_REWARD.getDefaultValue() },
            });

        // Set before the fetch, so getters read Firebase while the fetch runs and see the defaults
        // or values activated earlier.
        ready = true;

        bool done = false;

        // The TimeSpan is a 30-minute cache expiration, so a fetch within that window of the last
        // one may be served from the cache.
        var fetchTask = FirebaseRemoteConfig.FetchAsync(new TimeSpan(0, 30, 0));

        // The continuation runs on success, fault or cancel alike, so done always becomes true and
        // the loop ends. The outcome is then read from Info, not from the task.
        fetchTask.ContinueWith((a) => {
            done = true;

            Debug.Log("REM CONFING - 3 " + a.IsCompleted); });

        while (!done) {
            yield return null;
        }

        Debug.Log("REM CONFIG - 4");

        var info = FirebaseRemoteConfig.Info;
        // Only a successful fetch is activated. On failure, the getters keep the defaults or the
        // values activated earlier.
        if(info.LastFetchStatus == LastFetchStatus.Success) {
            FirebaseRemoteConfig.ActivateFetched();

            fetched = true;

            Debug.Log("REM CONFIG - 5");

        } else {
            Debug.Log("REM CONFIG - 6 " + info.LastFetchFailureReason);
        }
    }

    public bool getShowVideo() {
        if(ready) {
            return FirebaseRemoteConfig.GetValue(SHOW_VIDEO.getKey()).BooleanValue;
        }
        return (bool)SHOW_VIDEO.getDefaultValue();
    }

    public bool getShowVideoCapsuleUnlock() {
        if (ready) {
            return FirebaseRemoteConfig.GetValue(SHOW_VIDEO_CAPSULE_UNLOCK.getKey()).BooleanValue;
        }
        return (bool)SHOW_VIDEO_CAPSULE_UNLOCK.getDefaultValue();
    }

    public bool getShowSurvey() {
        if (ready) {
            return FirebaseRemoteConfig.GetValue(SHOW_SURVEY.getKey()).BooleanValue;
        }
        return (bool)SHOW_SURVEY.getDefaultValue();
    }

    public int getReferralReward() {
        if(ready) {
            // LongValue is narrowed to int, so a remote value outside the int range wraps around.
            return (int)FirebaseRemoteConfig.GetValue(REFERRAL_REWARD.getKey()).LongValue;
        }

        return (int)REFERRAL_REWARD.getDefaultValue();
    }

    public int getVideoReward() {
        if (ready) {
            return (int)FirebaseRemoteConfig.GetValue(VIDEO_REWARD.getKey()).LongValue;
        }

        return (int)VIDEO_REWARD.getDefaultValue();
    }

    public int getSkirmishWinReward() {
        if (ready) {
            return (int)FirebaseRemoteConfig.GetValue(SKIRMISH_WIN_REWARD.getKey()).LongValue;
        }

        return (int)SKIRMISH_WIN_REWARD.getDefaultValue();
    }

    public int getSkirmishDefeatReward() {
        if (ready) {
            return (int)FirebaseRemoteConfig.GetValue(SKIRMISH_DEFEAT_REWARD.getKey()).LongValue;
        }

        return (int)SKIRMISH_DEFEAT_REWARD.getDefaultValue();
    }

    /// <summary>
    /// Only ids 1 to 3 have opening times. Any other id, or any call before ready, gives 0.
    /// </summary>
    public int getCapsuleOpenHours(int capsuleId) {
        if(!ready) {
            return 0;
        }

        switch (capsuleId) {
            case 1:
                return (int)FirebaseRemoteConfig.GetValue(OPENING_TIME_CAPSULE1.getKey()).LongValue;
            case 2:
                return (int)FirebaseRemoteConfig.GetValue(OPENING_TIME_CAPSULE2.getKey()).LongValue;
            case 3:
                return (int)FirebaseRemoteConfig.GetValue(OPENING_TIME_CAPSULE3.getKey()).LongValue;
        }

        return 0;
    }

    /// <summary>
    /// Prices exist only for ids 3 to 6. Other ids and calls before ready give 0, which is also
    /// every price's default.
    /// </summary>
    public int getCapsulePrice(int capsuleId) {
        if(!ready) {
            return 0;
        }

        switch (capsuleId) {
            case 3:
                return (int)FirebaseRemoteConfig.GetValue(PRICE_CAPSULE3.getKey()).LongValue;
            case 4:
                return (int)FirebaseRemoteConfig.GetValue(PRICE_CAPSULE4.getKey()).LongValue;
            case 5:
                return (int)FirebaseRemoteConfig.GetValue(PRICE_CAPSULE5.getKey()).LongValue;
            case 6:
                return (int)FirebaseRemoteConfig.GetValue(PRICE_CAPSULE6.getKey()).LongValue;
        }

        return 0;
    }


    /// <summary>
    /// Immutable pair of a Firebase key and its fallback value.
    /// </summary>
    private class RemoteConfigValue {

        private string key;
        private object defaultValue;

        public RemoteConfigValue(string key, object defaultValue) {
            this.key = key;
            this.defaultValue = defaultValue;
        }

        public string getKey() {
            return key;
        }

        public object getDefaultValue() {
            return defaultValue;
        }
    }
}
