/*
 * Fills the mission-completed dialog from the current level settings, records the completion,
 * animates the stars the clone count earns and announces the screen to the tutorial system. A
 * capsule reward panel replaces the bottom panel on a first completion, and claimReward opens the
 * capsule and restores the bottom panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionCompletedDialogController : MonoBehaviour
{
    [SerializeField]
    private Image missionImage;
    [SerializeField]
    private Text missionName;
    [SerializeField]
    private float starsDelay;
    [SerializeField]
    private Text clonesUsedText;
    [SerializeField]
    private Text timeUsedText;
    [SerializeField]
    private Animator star1;
    [SerializeField]
    private Animator star2;
    [SerializeField]
    private Animator star3;
    [SerializeField]
    private GameObject reward;
    [SerializeField]
    private GameObject bottom;
    [SerializeField]
    private Image rewardImage;
    [SerializeField]
    private Text rewardText;
    [SerializeField]
    private TutorialElement exitTutorialElement;
    [SerializeField]
    private TutorialElement collectTutorialElement;

    public void setup(float time, int clonesUsed)
    {
        gameObject.SetActive(true);
        missionImage.sprite = LevelsSettings.getCurrentLevelSettings().levelCardSprite;
        // Carriage returns and newlines become spaces, so a multi-line level name shows on one
        // line.
        missionName.text = LevelsSettings.getCurrentLevelSettings().levelName.Replace("\r", " ").Replace("\n" , " ");
        // Stars are read before trackLevelCompleted records this run, so a result of zero means no
        // earlier completion and the reward shows only then.
        int currentStars = LevelsProgressManager.getStarsAchieved(MainSceneManager.getCurrentBuildIndex());

        if (currentStars == 0)
        {
            showReward();
        }

        LevelsProgressManager.trackLevelCompleted(MainSceneManager.getCurrentBuildIndex(), clonesUsed, time);

        clonesUsedText.text = "" + clonesUsed;
        // The shown time comes from the mission timer, not from the time argument.
        timeUsedText.text = getTimeString(GameTimeController.instance.getCurrentMissionTime());

        if (LevelsSettings.getCurrentLevelSettings().singleStarLevel)
        {
            star1.SetBool("active", true);
            star2.gameObject.SetActive(false);
            star3.gameObject.SetActive(false);
        }
        else
        {
            // Stars appear in order: star1 after starsDelay, star2 0.75 s later and star3 1.5 s
            // later. With ThreeStarsCloneCount 2, TwoStarsCloneCount 4 and 3 clones, only star1
            // and star2 light up.
            Invoker.InvokeDelayed(delegate { star1.SetBool("active", true); }, starsDelay);

            if (clonesUsed <= LevelsSettings.getCurrentLevelSettings().ThreeStarsCloneCount)
                Invoker.InvokeDelayed(delegate { star3.SetBool("active", true); }, starsDelay + 1.5f);

            if (clonesUsed <= LevelsSettings.getCurrentLevelSettings().TwoStarsCloneCount)
                Invoker.InvokeDelayed(delegate { star2.SetBool("active", true); }, starsDelay + 0.75f);
        }

        Singleton<mSfxManager>.Instance.playClip(mSfxClip.LEVEL_COMPLETED, 0.7f);

        Singleton<GlobalCallbacksManager>.Instance.victoryScreenShown(exitTutorialElement, collectTutorialElement);
    }


    private void showReward()
    {
        bottom.SetActive(false);
        reward.SetActive(true);

        rewardImage.sprite = LevelsSettings.getCurrentLevelSettings().RewardCapsule.Icon;
        rewardText.color = LevelsSettings.getCurrentLevelSettings().RewardCapsule.TextColor;

        rewardText.text = LevelsSettings.getCurrentLevelSettings().RewardCapsule.CapsuleNameShort;
    }

    /// <summary>
    /// Called from the reward panel; opens the level's reward capsule and switches back to the
    /// bottom panel that showReward hid.
    /// </summary>
    public void claimReward()
    {
        Singleton<ContainersManager>.Instance.openContainer(LevelsSettings.getCurrentLevelSettings().RewardCapsule);
        
        bottom.SetActive(true);
        reward.SetActive(false);
    }


    private string getTimeString(float time)
    {
        // Fractions are dropped and seconds are zero-padded: 125.7 becomes 125, giving 2 minutes
        // and 5 seconds, shown as "2:05".
        int timeInt = (int)time;
        int minutes = (timeInt / 60);
        timeInt %= 60;

        if (timeInt < 10)
        {
            return minutes + ":0" + timeInt;
        }
        else
            return minutes + ":" + timeInt;
    }
}
