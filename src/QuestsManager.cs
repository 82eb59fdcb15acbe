/*
 * Keeps three quest slots, persisting each slot's quest id and a wait-start time stored as a UTC
 * file-time string. A new quest is due QUEST_INTERVAL after the wait start; a routine checks once
 * a minute, and the panel can also trigger a check. Quests track progress only once viewed, and
 * GlobalCallbacksManager tells the UI about new, viewed, completed and collected quests. Callers
 * pass positions among filled slots, which changeQuest and questRewardCollected map back to slot
 * numbers.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class QuestsManager : Singleton<QuestsManager> {

    public static readonly TimeSpan QUEST_INTERVAL = new TimeSpan(0, 20, 0, 0);
    public static readonly TimeSpan FIRST_QUEST_INTERVAL = new TimeSpan(0, 1, 0, 0);

    private Quest[] currentQuests = new Quest[3];
    private PersistedValue[] currentQuestIds = new PersistedValue[3];
    private PersistedProString questWaitStarted = new PersistedProString("psl0dakvstc");
    private PersistedProString questLastReplace = new PersistedProString("psl0dkavstrp");
	
    public void initialise()
    {
    }

	// Use this for initialization
	protected void Awake ()
    {
        // On first run the wait start is set 20 h minus 1 h in the past, so the first quest is due
        // after one hour.
        if(questWaitStarted.getValue() == null)
            questWaitStarted.setValue("" + (Singleton<TimeManager>.Instance.GetSecureDate() - QUEST_INTERVAL + FIRST_QUEST_INTERVAL).ToFileTimeUtc());
        
        for(int i = 0; i < 3; i++)
        {
            currentQuestIds[i] = new PersistedValue(PersistedKey.CURRENT_QUEST.setSuffix(i), -1);
            currentQuests[i] = QuestSettings.getSettings().getQuest(currentQuestIds[i].getValue());
            // Restores saved slots. Tracking resumes only for a quest that was tracking in that
            // slot and is not yet completed.
            if(currentQuests[i] != null && currentQuests[i].wasTracking(i) && !currentQuests[i].isCompleted())
                currentQuests[i].startTracking(questCompleted, i);
        }
    }

    void Start()
    {
        StartCoroutine(waitingForQuestRoutine());
    }

	IEnumerator waitingForQuestRoutine()
    {
        while (true)
        {
            // Fills empty slots in order while quests are due and stops at the first empty slot
            // whose quest is not due. Each grant to an earlier slot moves the wait start forward,
            // so a long absence can fill several slots in one pass.
            foreach (Quest quest in currentQuests)
                if (quest == null && !checkForNewQuest(false))
                    break;
            yield return new WaitForSecondsRealtime(60); // only check once per minute
        }
    }

    public bool checkForNewQuest(bool questVisible = false)
    {
        if (getTimeForNextQuest().TotalSeconds < 1)
        {
            newQuest(questVisible);
            return true;
        }
        return false;        
    }

    public TimeSpan getTimeForNextQuest()
    {
        // Remaining time is QUEST_INTERVAL minus the time since the wait start; a start 19 h ago
        // leaves 1 h, and a negative result means overdue.
        return QUEST_INTERVAL - (Singleton<TimeManager>.Instance.GetSecureDate() - DateTime.FromFileTimeUtc(Convert.ToInt64(questWaitStarted.getValue())));
    }
	
	internal void changeQuest(int index)
    {
        // Recorded first so canChangeQuest refuses another replacement for 20 hours.
        questLastReplace.setValue("" + Singleton<TimeManager>.Instance.GetSecureDate().ToFileTimeUtc());
        int j = 0;
        // index counts only filled slots, matching the compacted list from getCurrentQuests; null
        // slots are skipped.
        for(int i = 0; i < 3; i++)
        {
            if (currentQuests[i] == null)
                continue;
            if(j == index)
            {
                // replace this quest
                Singleton<GlobalCallbacksManager>.Instance.questSkipped(currentQuests[i].getName());
                currentQuests[i].stopTracking();
                currentQuests[i] = null;
                currentQuestIds[i].setValue(-1);
                // The replacement is tracked at once and leaves the wait timer untouched.
                newQuest(true, false);
                return;
            }
            j++;
        }
	}

    public bool canChangeQuest()
    {
        //can change quest if no quest was replaced in the past 20hrs(or has never been replaced)
        if (questLastReplace.getValue() == null)
            return true;
        if ((Singleton<TimeManager>.Instance.GetSecureDate() - DateTime.FromFileTimeUtc(Convert.ToInt64(questLastReplace.getValue()))).TotalHours > 20)
            return true;
        return false;
    }

    public void newQuest(bool viewed = false, bool resetWaitTime = true)
    {
        for (int i = 0; i < 3; i++)
        {
            if (currentQuests[i] == null)
            {
                currentQuests[i] = QuestSettings.getSettings().getNextQuest();
                currentQuestIds[i].setValue(QuestSettings.getSettings().getCurrentQuestId());
                currentQuests[i].received(i);
                if(viewed)
                    currentQuests[i].startTracking(questCompleted, i);
                // Filling the last slot restarts the wait from now. Filling an earlier slot moves
                // the wait start forward by one interval, so the next countdown continues from the
                // previous deadline rather than from now.
                if(resetWaitTime)
                {
                    if (i == 2)
                        questWaitStarted.setValue("" + Singleton<TimeManager>.Instance.GetSecureDate().ToFileTimeUtc());
                    else
                        questWaitStarted.setValue("" + (DateTime.FromFileTimeUtc(Convert.ToInt64(questWaitStarted.getValue())) + QUEST_INTERVAL).ToFileTimeUtc());
                }
                break;
            }
        }

        NotificationsManager.Instance.checkQuestNotif();
        Singleton<GlobalCallbacksManager>.Instance.newQuest("");
    }

    public void setQuestsViewed()
    {
        for (int i = 0; i < 3; i++)
            if (currentQuests[i] != null && !currentQuests[i].isTracking() && !currentQuests[i].isCompleted())
                currentQuests[i].startTracking(questCompleted, i);
        Singleton<GlobalCallbacksManager>.Instance.questViewed("");
    }

    void questCompleted()
    {
        Singleton<GlobalCallbacksManager>.Instance.questCompleted("");
    }

    public void questRewardCollected(int index)
    {
        bool allFilled = true;
        int i = 0;
        // Maps the filled-slot position to a slot number by adding one for each empty slot met at
        // or before it; slots [A, empty, B] with index 1 end at slot 2, which holds B.
        foreach (Quest quest in currentQuests)
        {
            if (quest == null)
                allFilled = false;
            if (i <= index && quest == null)
                index++;
            i++;
        }
        // When every slot was full, the countdown restarts from the moment of collection.
        if (allFilled)
            questWaitStarted.setValue("" + Singleton<TimeManager>.Instance.GetSecureDate().ToFileTimeUtc());


        currentQuests[index].stopTracking();
        currentQuests[index] = null;
        currentQuestIds[index].setValue(-1);
        NotificationsManager.Instance.checkQuestNotif();
        

        Singleton<GlobalCallbacksManager>.Instance.questRewardCollected();
    }

    public List<Quest> getCurrentQuests()
    {
        List<Quest> result = new List<Quest>();
        foreach (Quest quest in currentQuests)
            if (quest != null)
                result.Add(quest);

        return result;
    }

    public bool shouldShowNotification()
    {
        foreach(Quest quest in currentQuests)
        {
            if (quest == null)
                continue;
            // A notification is due for any quest that is completed or not yet tracking, that is,
            // not yet viewed.
            if (quest.isCompleted() || !quest.isTracking())
                return true;
        }
        return false;
    }
}
