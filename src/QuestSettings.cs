/*
 * Holds the ordered quest pool and picks the next quest by walking it cyclically from a persisted
 * index. QuestsManager reads getCurrentQuestId right after getNextQuest to store the chosen entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class QuestSettings : ScriptableObject {

    [SerializeField]
    private List<QuestStruct> quests;

    public Quest getNextQuest()
    {
        PersistedValue questIndex = new PersistedValue(PersistedKey.CURRENT_QUEST_INDEX, 0);
        questIndex.setValue(questIndex.getValue() + 1);
        if (questIndex.getValue() >= quests.Count)
            questIndex.setValue(0);
        // An entry is passed over when a 0 to 99 roll falls below its skipChance (30 skips it
        // about 30 times in 100), when it is ineligible, or when it is already held. The index
        // keeps advancing and wrapping until one entry passes.
        while(UnityEngine.Random.Range(0,100) < quests[questIndex.getValue()].skipChance || !quests[questIndex.getValue()].quest.isEligible() || alreadyHasQuest(quests[questIndex.getValue()].quest))
        {
            questIndex.setValue(questIndex.getValue() + 1);
            if (questIndex.getValue() >= quests.Count)
                questIndex.setValue(0);
        }

        Quest result = quests[questIndex.getValue()].quest;

        return result;
    }

    bool alreadyHasQuest(Quest quest)
    {
        return Singleton<QuestsManager>.Instance.getCurrentQuests().Contains(quest);
    }

    public int getCurrentQuestId()
    {
        return new PersistedValue(PersistedKey.CURRENT_QUEST_INDEX, 0).getValue();
    }

    public Quest getQuest(int id)
    {
        // Out-of-range ids, including the -1 stored for an empty slot, yield null.
        if (id >= quests.Count || id < 0)
            return null;
        return quests[id].quest;
    }

    public static QuestSettings getSettings()
    {
        return Resources.Load<QuestSettings>("Settings/Quests");
    }
}
