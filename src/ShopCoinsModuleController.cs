/*
 * Free-coins section of the shop. Start builds it by first hiding every optional card, then
 * enabling them in a fixed order: referral, survey, video, Facebook share, then two blank fillers.
 * Start reruns whenever MonetizationController.onChange fires and after a share reward.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopCoinsModuleController : ShopModuleController
{
    [SerializeField] private GameObject videoCard = null;
    [SerializeField] private GameObject fbShareCard = null;
    [SerializeField] private GameObject surveyCard = null;
    [SerializeField] private GameObject referralCard = null;

    [SerializeField] private Text surveyReward = null;
    [SerializeField] private Text videoReward = null;
    [SerializeField] private Text referralReward = null;

    [SerializeField] private GameObject blank1 = null;
    [SerializeField] private GameObject blank2 = null;

    [Header("Rewards:")]
    [SerializeField] private int fbShareReward = 0;
    [SerializeField] private int fbInvitereward = 0;

    private void Start()
    {
        // Hiding everything first lets reruns of Start rebuild the layout from scratch instead of
        // stacking cards.
        videoCard.SetActive(false);
        fbShareCard.SetActive(false);
        surveyCard.SetActive(false);
        referralCard.SetActive(false);
        blank1.SetActive(false);
        blank2.SetActive(false);
        
        // The counter starts at 6, and each card needs it below 8, so at most two cards show. If
        // the referral and survey cards both qualify, video, share and both blanks stay hidden. If
        // none qualifies, the two blanks fill the slots.
        int added = 6;
        if (added < 8 && Singleton<ReferralManager>.Instance.hasInvitationLink() && Singleton<RemoteConfigManager>.Instance.getReferralReward() > 0)
        {
            referralCard.SetActive(true);
            referralReward.text = "+" + Singleton<RemoteConfigManager>.Instance.getReferralReward();
            added++;
        }
        if (added < 8 && Singleton<MonetizationController>.Instance.hasSurvey())
        {
            surveyCard.SetActive(true);
            surveyReward.text = "+" + Singleton<MonetizationController>.Instance.getReward();
            added++;
        }
        if (added < 8 && Singleton<MonetizationController>.Instance.hasRewardedVideoShop())
        {
            videoCard.SetActive(true);
            videoReward.text = "+" + Singleton<RemoteConfigManager>.Instance.getVideoReward();
            added++;
        }
        // The share card stays hidden once the shared flag has been saved.
        if (added < 8 && !new PersistedValue(PersistedKey.SHARED_FACEBOOK, 0).getBool())
        {
            fbShareCard.SetActive(true);
            added++;
        }
        if (added < 8)
        {
            blank1.SetActive(true);
            added++;
        }
        if (added < 8)
        {
            blank2.SetActive(true);
            added++;
        }
    }

    public void showSurvey()
    {
        Singleton<MonetizationController>.Instance.showSurvey();
    }

    public void showVideo()
    {
        Singleton<MonetizationController>.Instance.showRewardedVideo(this.videoSeen);
    }

    private void videoSeen()
    {
        Singleton<CurrencyManager>.Instance.AddCoins(Singleton<RemoteConfigManager>.Instance.getVideoReward());
        // The reward is read from remote config twice, once for the coins and once for the dialog.
        mCoinsEarnedDialogController.show(Singleton<RemoteConfigManager>.Instance.getVideoReward(), "Thank you for watching video!");
        Singleton<AnalyticsManager>.Instance.logAdRevenue(1);
    }

    public void shareFb()
    {
        if (Singleton<FacebookManager>.Instance.isLoggedIn())
        {
            Singleton<FacebookManager>.Instance.shareGame(this.fbShared);
        }
        else
        {
            // When not logged in, this only tries to log in with an empty callback; the player has
            // to press share again.
            Singleton<FacebookManager>.Instance.tryLogin((a, b) => { });
        }
    }

    private void fbShared()
    {
        Singleton<CurrencyManager>.Instance.AddCoins(fbShareReward);
        mCoinsEarnedDialogController.show(fbShareReward, "Thank you for sharing us!");
        // Saves the shared flag and rebuilds the section, which hides the share card from now on.
        new PersistedValue(PersistedKey.SHARED_FACEBOOK, 0).setBool(true);
        Start();
    }

    protected override void Awake()
    {
        base.Awake();
        // Subscribes in Awake and unsubscribes in OnDestroy, so the static event drops its
        // reference to this destroyed module.
        MonetizationController.onChange += this.Start;
    }

    private void OnDestroy()
    {
        MonetizationController.onChange -= this.Start;
    }
}
