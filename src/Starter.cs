/*
 * Runs the app's one-time startup from whichever scene holds this component. The static started
 * flag survives scene loads, so later copies do nothing. Awake initialises GPGSManager ahead of
 * the other managers. Start then sets the frame rate, the Photon background timeout, background
 * running and screen sleep, and initialises the remaining managers in a fixed order.
 */
using UnityEngine;

public class Starter : MonoBehaviour {

    private static bool started = false;

    private void Awake() {

        if(started) {
            return;
        }

        // Awake runs before any Start, so this manager is ready before those initialised below.
        Singleton<GPGSManager>.Instance.initialise();

    }

	private void Start() {

        if (!started) {

            Application.targetFrameRate = 90;
            PhotonNetwork.BackgroundTimeout = 4;
            Application.runInBackground = false;
            Screen.sleepTimeout = SleepTimeout.NeverSleep; 

            started = true;

            Singleton<ResourcesManager>.Instance.initialise();
            Singleton<IAPManager>.Instance.initialise();
            Singleton<QuestsManager>.Instance.initialise();
            Singleton<VoiceClip>.Instance.initialise();
            Singleton<CurrencyManager>.Instance.initialise();
            Singleton<FacebookManager>.Instance.initialise();
            Singleton<PlayfabManager>.Instance.initialise();
            Singleton<GameSavingManager>.Instance.initialise();
            Singleton<NotificationsManager>.Instance.initialise();
            Singleton<LoggingManager>.Instance.initialise();
            Singleton<SkirmishRatingManager>.Instance.initialise();
            Singleton<ContainersManager>.Instance.initialise();
            Singleton<TimeManager>.Instance.init();
            Singleton<AccountManager>.Instance.initialise();
            Singleton<AnticheatingManager>.Instance.initialise();
            Singleton<SpecialOffersManager>.Instance.initialise();
            // AnalyticsManager is initialised before RemoteConfigManager, whose fetch waits until
            // isFirebaseReady reports true.
            Singleton<AnalyticsManager>.Instance.init();
            Singleton<RemoteConfigManager>.Instance.initialise();
            Singleton<MonetizationController>.Instance.initialise();
            Singleton<ReferralManager>.Instance.initialise();
            Singleton<CloneAchievements>.Instance.Init();
        }
    }
}
