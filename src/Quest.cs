/*
 * Base for quest assets. The name, goal and rewards come from the asset, while progress and the
 * tracking flag live in PersistedValues keyed by the last slot index given. received resets both
 * for a slot, and startTracking stores the completion callback. Subclasses call incrementProgress,
 * which invokes that callback once, when progress reaches maxProgress.
 */
using System;
using UnityEngine;

public abstract class Quest : ScriptableObject
{
    [SerializeField]
    private string questName;
    [SerializeField]
    private string description;
    [SerializeField]
    private int maxProgress = 1;
    [SerializeField]
    private int rewardCoins;
    [SerializeField]
    private int rewardDna;
    [SerializeField]
    private Sprite rewardSprite;

    // Slot state: progress and tracking flag persist per slot (0..2) as key suffix.
    private int index;
    private bool tracking;
    private Action onQuestCompleted;

    public int RewardCoins { get { return rewardCoins; } }

    public int RewardDna { get { return rewardDna; } }

    public Sprite RewardSprite { get { return rewardSprite; } }

    private PersistedValue progressValue()
    {
        return new PersistedValue(PersistedKey.QUEST_PROGRESS.setSuffix(index), 0);
    }

    private PersistedValue trackingValue()
    {
        return new PersistedValue(PersistedKey.QUEST_TRACKING.setSuffix(index), 0);
    }

    public void received(int index)
    {
        this.index = index;
        tracking = false;
        progressValue().setValue(0);
        trackingValue().setBool(false);
    }

    public virtual void startTracking(Action onQuestCompleted, int index)
    {
        this.index = index;
        this.onQuestCompleted = onQuestCompleted;
        tracking = true;
        trackingValue().setBool(true);
    }

    public virtual void stopTracking()
    {
        tracking = false;
        onQuestCompleted = null;
        trackingValue().setBool(false);
    }

    public bool wasTracking(int index)
    {
        // Also sets index, so later progress and tracking reads use this slot.
        this.index = index;
        return trackingValue().getBool();
    }

    public bool isTracking()
    {
        // This flag lives only in memory; wasTracking reads the saved flag, which survives
        // restarts.
        return tracking;
    }

    public bool isCompleted()
    {
        return getCurrentProgress() >= getMaxProgress();
    }

    public virtual bool isEligible()
    {
        return true;
    }

    protected void incrementProgress()
    {
        // Stops at the maximum: with maxProgress 3 and progress already 3, a further call changes
        // nothing and fires no second callback.
        if (isCompleted())
            return;
        progressValue().setValue(getCurrentProgress() + 1);
        // Fires only on the call that reaches the maximum, and only when tracking has set a
        // callback.
        if (isCompleted() && onQuestCompleted != null)
            onQuestCompleted();
    }

    public string getName()
    {
        return questName;
    }

    public string getDescription()
    {
        return description;
    }

    public int getCurrentProgress()
    {
        return progressValue().getValue();
    }

    public int getMaxProgress()
    {
        return maxProgress;
    }
}
