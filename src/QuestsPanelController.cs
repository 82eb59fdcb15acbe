/*
 * Builds three quest cards from a template and draws them from QuestsManager: filled quests first
 * in order, then empty cards with countdowns. It redraws on the new-quest and reward-collected
 * callbacks from Start until destroyed, and opening it marks all quests viewed so they start
 * tracking. Cards reach it through the static instance for reward animations and for replacing a
 * quest behind a confirmation dialog.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class QuestsPanelController : MonoBehaviour {

    public static QuestsPanelController instance;

    [SerializeField]
    private GameObject questCardTemplate;
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private GameObject replaceConfirmDialog;

    private int changeQuestIndex;
    private List<QuestCardController> questCards = new List<QuestCardController>();

    void Awake()
    {
        instance = this;

        for(int i = 0; i < 3; i++)
        {
            questCards.Add(Instantiate(questCardTemplate, questCardTemplate.transform.parent).GetComponent<QuestCardController>());
            questCards[i].gameObject.name = "quest" + i;
        }
        // The template is hidden after cloning so that only the three copies show.
        questCardTemplate.SetActive(false);
    }

	// Use this for initialization
	protected void Start ()
    {
        render();
        Singleton<QuestsManager>.Instance.setQuestsViewed();
        Singleton<GlobalCallbacksManager>.Instance.onNewQuest += render;
        Singleton<GlobalCallbacksManager>.Instance.onQuestRewardCollected += render;
        Singleton<GlobalCallbacksManager>.Instance.questPanelOpened();
	}

    void OnDestroy()
    {
        Singleton<GlobalCallbacksManager>.Instance.onNewQuest -= render;
        Singleton<GlobalCallbacksManager>.Instance.onQuestRewardCollected -= render;
    }

    void render()
    {
        int i = 0;
        foreach(Quest quest in Singleton<QuestsManager>.Instance.getCurrentQuests())
        {
            questCards[i].showQuest(quest, i, Singleton<QuestsManager>.Instance.canChangeQuest());
            i++;
        }
        int j = 0;
        while(i < questCards.Count)
        {
            // Each later empty card waits one more full interval, so 3 h left with two empty cards
            // shows 3 h and 23 h.
            questCards[i].displayEmpty(Singleton<QuestsManager>.Instance.getTimeForNextQuest() + TimeSpan.FromSeconds(QuestsManager.QUEST_INTERVAL.TotalSeconds * j));
            questCards[i].gameObject.SetActive(true);
            i++;
            j++;
        }
    }

    public void collectReward(int index)
    {
        animator.SetTrigger("collecting");
        int i = 0;
        foreach(QuestCardController card in questCards)
        {
            if (i != index)
                card.gameObject.GetComponent<Animator>().SetTrigger("collecting");
            else
                card.gameObject.GetComponent<Animator>().SetTrigger("collectingThis");
            i++;
        }
    }

    public void changeQuest(int index)
    {
        // The index is kept until the dialog confirms through changeQuestFinal.
        changeQuestIndex = index;
        replaceConfirmDialog.SetActive(true);
    }

    public void changeQuestFinal()
    {
        Singleton<QuestsManager>.Instance.changeQuest(changeQuestIndex);
        replaceConfirmDialog.SetActive(false);
        // The card at that position plays its change animation after the manager has swapped in a
        // new quest.
        questCards[changeQuestIndex].gameObject.GetComponent<Animator>().SetTrigger("change");
    }

    public void hide()
    {
        Destroy(gameObject);
    }
}
