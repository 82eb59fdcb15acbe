/*
 * Connects Google Mobile Ads rewarded videos and Pollfish surveys to the game's coins and UI. Ad
 * and survey callbacks mostly set flags or fields, and Update turns those flags into calls to the
 * pending reward action and the static onChange, so listeners can re-check hasRewardedVideoShop,
 * hasRewardedVideoCapsule and hasSurvey. Start sets up surveys, the ads SDK and the ad handlers,
 * then loads the first video, and each close loads the next one. surveyReceived sets the coin
 * reward, and surveyCompleted pays it out.
 */
using GoogleMobileAds.Api;
using System;
using UnityEngine;
using UnityEngine.UI;

public class MonetizationController : Singleton<MonetizationController> {

    public static Action onChange;

    private RewardBasedVideoAd rewardedVideo;

    /// <summary>
    /// Set by the rewarded callback, then consumed and cleared in the next Update.
    /// </summary>
    private bool rewardVideo;
    private bool change;

    private Action videoRewardAction;

    private bool isSurvey;

    private int revenue;

    private ProInt reward = new ProInt(0);

    public void initialise() {

    }

    private void Start() {
        initSurvey();

        string appId = "YOUR_ADMOB_APP_ID";

        // Initialize the Google Mobile Ads SDK.
        MobileAds.Initialize(appId);

        rewardedVideo = RewardBasedVideoAd.Instance;
        rewardedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        rewardedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;

        requestRewardedVideo();
    }

    private void HandleRewardBasedVideoLoaded(object sender, EventArgs e) {
        change = true;
    }

    private void requestRewardedVideo() {

        string adUnitId = "YOUR_ADMOB_REWARDED_AD_UNIT_ID";

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();

        // Load the rewarded video ad with the request.
        rewardedVideo.LoadAd(request, adUnitId);
    }

    public bool hasRewardedVideoShop() {
        return Singleton<RemoteConfigManager>.Instance.getShowVideo() && rewardedVideo.IsLoaded();
    }

    public bool hasRewardedVideoCapsule() {
        return Singleton<RemoteConfigManager>.Instance.getShowVideoCapsuleUnlock() && rewardedVideo.IsLoaded();
    }

    /// <summary>
    /// The field is cleared before the add, so only the latest action stays and an earlier caller's
    /// action can't fire for this video.
    /// </summary>
    public void showRewardedVideo(Action rewardAction) {
        videoRewardAction = null;
        videoRewardAction += rewardAction;
        rewardedVideo.Show();

        change = true;
    }

    /// <summary>
    /// Each flag is cleared before its callback runs, so a callback that sets it again causes one
    /// more call on the next frame rather than a loop now.
    /// </summary>
    private void Update() {

        if(rewardVideo) {
            rewardVideo = false;
            if(videoRewardAction != null) {
                videoRewardAction();
            }
        }

        if(change) {
            change = false;
            if(onChange != null) {
                onChange();
            }
        }
    }

    private void HandleRewardBasedVideoRewarded(object sender, Reward e) {
        rewardVideo = true;
    }

    /// <summary>
    /// Reloads after every close, rewarded or not, so a video can be ready for the next
    /// availability check.
    /// </summary>
    private void HandleRewardBasedVideoClosed(object sender, EventArgs args) {
        requestRewardedVideo();
    }

    private void initSurvey() {
        Pollfish.SetEventObjectPollfish(gameObject.name);
        Pollfish.PollfishInitFunction(0, 0, "YOUR_POLLFISH_API_KEY", false, true);
        Pollfish.HidePollfish();
    }

    public bool hasSurvey() {
        return isSurvey && Singleton<RemoteConfigManager>.Instance.getShowSurvey();
    }

    public void showSurvey() {
        Pollfish.ShowPollfish();
    }

    public int getReward() {
        return reward.getValue();
    }

    /// <summary>
    /// Pays the reward and notifies listeners at once, not through the Update flag, and logs
    /// revenue only when it is positive.
    /// </summary>
    public void surveyCompleted(string playfulSurveyAndSurveyPrice) {
        Singleton<CurrencyManager>.Instance.AddCoins(reward.getValue());
        mCoinsEarnedDialogController.show(reward.getValue(), "Thank you for completing survey!");
        
        isSurvey = false;
        
        if(onChange != null) {
            onChange();
        }

        if(revenue > 0) {
            Singleton<AnalyticsManager>.Instance.logAdRevenue(revenue);
        }
    }

    public void surveyReceived(string playfulSurveyAndSurveyPrice) {
        // Only the second comma-separated field is read, as integer revenue, and int.Parse throws
        // if it is not an integer. The reward is revenue * 3 + 10 with a floor of 50: revenue 20
        // gives 70, and revenue 10 gives 40, which is raised to 50.
        string[] temp = playfulSurveyAndSurveyPrice.Split(',');
        if (temp.Length >= 2) {
            revenue = int.Parse(temp[1]);
            reward.setValue((revenue) * 3 + 10);
            if (reward.getValue() < 50) {
                reward.setValue(50);
            }
            isSurvey = true;
        }

        change = true;
    }

    public void surveyOpened() {
        //Survey was opened
    }

    public void surveyClosed() {
        //Survey was closed
    }

    public void surveyNotAvailable() {
        isSurvey = false;

        change = true;
    }

    public void userNotEligible() {
        isSurvey = false;

        change = true;
    }

    /// <summary>
    /// Subscribed here and removed in OnDisable, so survey events reach this object only while it
    /// is enabled.
    /// </summary>
    public void OnEnable() {
        Pollfish.surveyCompletedEvent += surveyCompleted;
        Pollfish.surveyOpenedEvent += surveyOpened;
        Pollfish.surveyClosedEvent += surveyClosed;
        Pollfish.surveyReceivedEvent += surveyReceived;
        Pollfish.surveyNotAvailableEvent += surveyNotAvailable;
        Pollfish.userNotEligibleEvent += userNotEligible;
    }

    public void OnDisable() {
        Pollfish.surveyCompletedEvent -= surveyCompleted;
        Pollfish.surveyOpenedEvent -= surveyOpened;
        Pollfish.surveyClosedEvent -= surveyClosed;
        Pollfish.surveyReceivedEvent -= surveyReceived;
        Pollfish.surveyNotAvailableEvent -= surveyNotAvailable;
        Pollfish.userNotEligibleEvent -= userNotEligible;
    }
}
