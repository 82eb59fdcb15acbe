/*
 * Shows the end-of-match screen for a skirmish in phases run by one coroutine. First comes a
 * result emblem. Outside casual mode it then shows the player's rating change and finally the
 * rewards, and each phase waits for the continue button. SetNShow stores the result that every
 * later phase branches on, hides the match UI and starts the sequence. OnClickContinue only raises
 * a flag that waitForContinue polls each frame. Rating changes and DNA or capsule rewards are
 * applied to their managers as the phases play, and the sequence ends by exiting the game
 * controller.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using UnityEngine.SceneManagement;
public class MultiplayerResultPanel : MonoBehaviour
{
    [SerializeField] private CapsuleType[] capsuleRewards;
    [SerializeField] private Image resultImage;
    [SerializeField] private Sprite[] resultSprites;
    [SerializeField] private Animator emblemAnimator;
    [SerializeField] private Animator defeatEmblemAnimator;
    [SerializeField] private Animator drawEmblemAnimator;
    [SerializeField] private Animator playerInfoAnimator;
    [SerializeField] private Animator rewardsAnimator;

    [SerializeField] private Text playerNameText;
    [SerializeField] private Text ratingText;
    [SerializeField] private RatingEmblemController playerRatingEmblem;
    [SerializeField] private Image playerIcon;
    [SerializeField] private Text ratingChangeText;
    [SerializeField] private Text dnaReward;
    [SerializeField] private Image capsuleImage;
    [SerializeField] private Text capsuleText;
    [SerializeField] private Image capsuleNoSpaceImage;
    [SerializeField] private GameObject gradient;
    [SerializeField] private GameObject continueButton;

    private SkirmishMatchResult skirmishResult;

    /// <summary>
    /// Set by the continue button and consumed by waitForContinue, which clears it before and after
    /// each wait.
    /// </summary>
    private bool continueClicked;

    public void SetNShow(SkirmishMatchResult result)
    {
        skirmishResult = result;
        // The sprite array is indexed by the enum's integer value, so its order must match the
        // order of SkirmishMatchResult's members.
        resultImage.sprite = resultSprites[(int)result];
        mUiManager.mInstance.showSkirmishTopPanel(false);
        mUiManager.mInstance.showExitButton(false);
        mUiManager.mInstance.showMoreButton(false);
        // The panel is activated before StartCoroutine, which Unity refuses on an inactive object.
        Show();
        Debug.Log("SetNShow");
        StartCoroutine(ShowRoutine());
    }

    public void OnClickContinue()
    {
        continueClicked = true;
    }

    private IEnumerator ShowRoutine()
    {
        Debug.Log("ShowRoutine");
        continueButton.SetActive(false);
        yield return ShowEmblemPhaseRoutine();
        // Casual matches skip rating and rewards and go straight to Exit once the emblem is
        // dismissed.
        if (!((SkirmishGameController)MainGameController.instance).isInCasualMode())
        {
            yield return ShowPlayerInfoPhase();
            yield return waitForContinue();
            if (shouldShowRewards())
            {
                playerInfoAnimator.SetBool("Hide", true);
                ShowRewardPhase();

                // The continue button stays hidden for 1.5 unscaled seconds while the reward panel
                // appears.
                yield return new WaitForSecondsRealtime(1.5f);
                yield return waitForContinue();
            }

        }

        MainGameController.instance.Exit();
    }

    private bool shouldShowRewards()
    {
        // Rewards are skipped only for a non-victory at 120 seconds of mission time or less; e.g.
        // a defeat at 150 s still gets them, a draw at 90 s does not.
        return skirmishResult == SkirmishMatchResult.VICTORY || GameTimeController.instance.getCurrentMissionTime()>120f;
    }

    private IEnumerator waitForContinue()
    {
        // Clearing first means a click made before this wait cannot skip it.
        continueClicked = false;
        continueButton.SetActive(true);
        while (!continueClicked)
        {
            yield return null;
        }
        continueButton.SetActive(false);
        continueClicked = false;
    }

    private IEnumerator ShowEmblemPhaseRoutine()
    {
        // Each result shows its emblem for at least 3 unscaled seconds before continue is offered;
        // a value matching none of the three branches passes straight through.
        if (skirmishResult == SkirmishMatchResult.VICTORY)
        {
            emblemAnimator.gameObject.SetActive(true);
            Singleton<mSfxManager>.Instance.playClip(mSfxClip.LEVEL_COMPLETED, 0.7f);
            yield return new WaitForSecondsRealtime(3f);
            yield return waitForContinue();
            emblemAnimator.SetBool("Hide", true);
        }
        else if (skirmishResult == SkirmishMatchResult.DEFEAT)
        {
            defeatEmblemAnimator.gameObject.SetActive(true);
            yield return new WaitForSecondsRealtime(3f);
            yield return waitForContinue();
            defeatEmblemAnimator.SetBool("Hide", true);
        }
        else if (skirmishResult == SkirmishMatchResult.DRAW)
        {
            drawEmblemAnimator.gameObject.SetActive(true);
            yield return new WaitForSecondsRealtime(3f);
            yield return waitForContinue();
            drawEmblemAnimator.SetBool("Hide", true);
        }
    }

    private IEnumerator ShowPlayerInfoPhase()
    {
        playerIcon.sprite = PlayerIconsSettings.getSettings().getDefaultIcon(Singleton<PlayfabManager>.Instance.getNickname());
        gradient.SetActive(true);
        playerNameText.text = Singleton<PlayfabManager>.Instance.getNickname();
        // The rating shown first is the one before this match; AnimateRank then counts it towards
        // the new value.
        int rating = Singleton<SkirmishRatingManager>.Instance.getUndeductedRating();
        playerRatingEmblem.showRating(rating);
        ratingText.text = ""+rating;
        playerInfoAnimator.gameObject.SetActive(true);

        // For a win or loss the rating animation runs alongside the 2 s wait below, so this phase
        // can return before it finishes; a draw records the draw and shows a change of 0.
        if (skirmishResult != SkirmishMatchResult.DRAW)
        {
            StartCoroutine(AnimateRank(rating, skirmishResult == SkirmishMatchResult.VICTORY));
        }
        else
        {
            Singleton<SkirmishRatingManager>.Instance.rankedMatchDraw();
            ratingChangeText.text = "rating gained: " + 0;
        }

        yield return new WaitForSecondsRealtime(2f);
    }

    private IEnumerator AnimateRank(float from, bool victory)
    {
        yield return new WaitForSecondsRealtime(0.5f);


        int coplayerRating = ConnectionController.getInstance().getCoplayer().getRating();

        // A win asks the rating manager for a gain based on the opponent's rating; a loss needs no
        // opponent rating. The delta returned is added to the starting value, e.g. 1000 with a
        // delta of 20 gives 1020.
        int deltaRating = victory ? Singleton<SkirmishRatingManager>.Instance.rankedMatchWon(coplayerRating) : Singleton<SkirmishRatingManager>.Instance.rankedMatchLost();

        int to = (int)from +  deltaRating;

        if (!victory)
        {
            ratingChangeText.text = "rating lost: " + deltaRating;
        }
        else
        {
            ratingChangeText.text = "rating gained: " + deltaRating;
        }

        // Counts from the old to the new rating over 3 unscaled seconds; in the 1000 to 1020 case
        // the text reads 1010 at 1.5 s.
        float time = 0;
        while (time < 3)
        {
            yield return null;
            time += Time.unscaledDeltaTime;

            int rat = (int)Mathf.Lerp(from, to, time / 3);
            ratingText.text = "" + rat;

            // The emblem object is switched off and on each frame before showRating receives the
            // interpolated value.
            playerRatingEmblem.gameObject.SetActive(false);
            playerRatingEmblem.gameObject.SetActive(true);
            playerRatingEmblem.showRating(rat);
        }


        yield return null;

        // The final text is taken from the rating manager, so the display ends on its stored
        // rating rather than on the last truncated interpolation step.
        ratingText.text = "" + Singleton<SkirmishRatingManager>.Instance.getUndeductedRating();
    }

    private void ShowRewardPhase()
    {
        CapsuleType capsuleReward = null;
        if (skirmishResult == SkirmishMatchResult.VICTORY)
        {
            // Only a victory gets a capsule. The list is walked from the start, taking each entry
            // with a 75% chance and always taking the last, so with three entries the odds are
            // 75%, 18.75% and 6.25%. The list needs at least one entry.
            int i = 0;
            while (capsuleReward == null)
            {
                if(UnityEngine.Random.Range(0, 1f) < 0.75f || i == capsuleRewards.Length -1)
                {
                    capsuleReward = capsuleRewards[i];
                }
                i++;
            }
        }

        // Any result other than defeat, a draw included, adds the win amount of DNA; both amounts
        // come from remote config.
        if (skirmishResult == SkirmishMatchResult.DEFEAT)
        {
            Singleton<CurrencyManager>.Instance.AddDNA(Singleton<RemoteConfigManager>.Instance.getSkirmishDefeatReward());

            dnaReward.text = "+"+Singleton<RemoteConfigManager>.Instance.getSkirmishDefeatReward();
        }
        else
        {
            Singleton<CurrencyManager>.Instance.AddDNA(Singleton<RemoteConfigManager>.Instance.getSkirmishWinReward());
            dnaReward.text = "+" + Singleton<RemoteConfigManager>.Instance.getSkirmishWinReward();
        }

        if (capsuleReward != null)
        {
            if (Singleton<CapsuleOpeningManager>.Instance.canStoreCapsule())
            {
                Singleton<CapsuleOpeningManager>.Instance.storeCapsule(capsuleReward);
                capsuleImage.sprite = capsuleReward.Icon;
                capsuleText.text = capsuleReward.CapsuleNameShort;
                capsuleText.color = capsuleReward.TextColor;
                capsuleNoSpaceImage.gameObject.SetActive(false);
            }
            else
            {
                capsuleNoSpaceImage.sprite = capsuleReward.Icon;
                capsuleNoSpaceImage.gameObject.SetActive(true);
                capsuleImage.gameObject.SetActive(false);
            }

        }
        else
        {
            capsuleNoSpaceImage.gameObject.SetActive(false);
            capsuleImage.gameObject.SetActive(false);
        }


        rewardsAnimator.gameObject.SetActive(true);
    }

    public void Show(bool b = true)
    {
        gameObject.SetActive(b);

    }
}
