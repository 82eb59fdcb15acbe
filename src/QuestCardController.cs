/*
 * Renders one quest slot either as a quest card with name, description, reward and progress bar,
 * or as an empty card counting down to the next quest. Both display calls stop any running
 * countdown first. Reward collection goes to the panel for animations, and the later
 * collectRewardFinal plays the currency drop and tells the quest manager half a second afterwards.
 * The stored index is the position among filled slots, as the panel and manager use it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuestCardController : MonoBehaviour {

    [SerializeField]
    private Text questName;
    [SerializeField]
    private Text questDescription;
    [SerializeField]
    private Text questProgress;
    [SerializeField]
    private RectTransform progressFill;
    [SerializeField]
    private int maxProgressFillSize;
    [SerializeField]
    private int minProgressFillSize;
    [SerializeField]
    private Text rewardAmount;
    [SerializeField]
    private Image rewardImage;
    [SerializeField]
    private Text waitTime;
    [SerializeField]
    private GameObject questCard;
    [SerializeField]
    private GameObject emptyCard;
    [SerializeField]
    private Button replaceButton;


    private Quest quest;
    private bool canReplace;
    private int index;

    public void showQuest(Quest quest, int index, bool canReplace)
    {
        StopAllCoroutines();

        questCard.SetActive(true);
        emptyCard.SetActive(false);

        this.index = index;
        this.canReplace = canReplace;

        this.quest = quest;

        // These Animator bools switch the card between its in-progress and completed looks, and
        // exactly one of the two is set.
        if (quest.getCurrentProgress() >= quest.getMaxProgress())
        {
            GetComponent<Animator>().SetBool("quest", false);
            GetComponent<Animator>().SetBool("completed", true);
        }
        else
        {
            GetComponent<Animator>().SetBool("quest", true);
            GetComponent<Animator>().SetBool("completed", false);
        }
        rewardImage.sprite = quest.RewardSprite;
        // A quest with coins shows the coin amount; a quest with zero coins shows its DNA amount.
        if (quest.RewardCoins > 0)
            rewardAmount.text = "+" + quest.RewardCoins;
        else
            rewardAmount.text = "+" + quest.RewardDna;
        questName.text = quest.getName();
        questDescription.text = quest.getDescription();
        questProgress.text = "" + quest.getCurrentProgress() + "/" + quest.getMaxProgress();
        // Bar width is the progress fraction times maxProgressFillSize, so 3/10 with a maximum of
        // 200 gives 60. Widths below minProgressFillSize hide the bar.
        float size = (float)quest.getCurrentProgress() / (float)quest.getMaxProgress();
        size *= maxProgressFillSize;
        progressFill.gameObject.SetActive(size >= minProgressFillSize);
        progressFill.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size);

        replaceButton.interactable = canReplace;
    }

    public void displayEmpty(TimeSpan timeToNew)
    {
        StopAllCoroutines();

        questCard.SetActive(false);
        emptyCard.SetActive(true);

        GetComponent<Animator>().SetBool("completed", false);
        GetComponent<Animator>().SetBool("quest", false);

        StartCoroutine(showWaitTimeRoutine(timeToNew));
    }

    IEnumerator showWaitTimeRoutine(TimeSpan time)
    {
        displayWaitTime(time);
        // Counts down once per real second, unaffected by time scale. At zero it asks the manager
        // for a new quest, then asks again two seconds later.
        while(time.TotalSeconds > 0)
        {
            yield return new WaitForSecondsRealtime(1);
            time = time.Subtract(new TimeSpan(0, 0, 1));
            displayWaitTime(time);
        }

        Singleton<QuestsManager>.Instance.checkForNewQuest(true);

        yield return new WaitForSecondsRealtime(2);

        Singleton<QuestsManager>.Instance.checkForNewQuest(true);
    }

    void displayWaitTime(TimeSpan time)
    {
        // Hours are total hours and minutes and seconds are zero-padded, so 1 h 5 min 3 s shows
        // "next quest in 1:05:03".
        waitTime.text = "next quest in " + (int)time.TotalHours + ":" + (time.Minutes < 10 ? "0" : "") + time.Minutes + ":" + (time.Seconds < 10 ? "0" : "") + time.Seconds;
    }

    public void collectReward()
    {
        QuestsPanelController.instance.collectReward(index);
    }

    public void collectRewardFinal()
    {
        TopBarController.Instance.showCurrencyDrop(quest.RewardCoins > 0, quest.RewardCoins > 0 ? quest.RewardCoins : quest.RewardDna, rewardImage.GetComponent<RectTransform>());
        Invoker.InvokeDelayed(collectRewardFinal2, 0.5f);
    }

    void collectRewardFinal2()
    {
        Singleton<QuestsManager>.Instance.questRewardCollected(index);
    }

    public void changeQuest()
    {
        if (canReplace)
            QuestsPanelController.instance.changeQuest(index);
        else
            ToastMessageManager.showMessage("You can replace only 1 quest per day");
    }

}
