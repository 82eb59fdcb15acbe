/*
 * A quest that gains progress when a chosen single-player level is finished with no more than a
 * set number of clones and at least a set star rating. It listens to the completion callback only
 * between startTracking and stopTracking.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "Mission", menuName = "Quest/Complete mission")]
public class LevelCompleteQuest : Quest {

    [SerializeField]
    private int levelId;
    [SerializeField]
    private int maxClonesUsed;
    [SerializeField]
    private int minStarsAchieved;


    public override void startTracking(System.Action onQuestCompleted, int index)
    {
        base.startTracking(onQuestCompleted, index);
        Singleton<GlobalCallbacksManager>.Instance.onSingleplayerGameCompleted += missionCompleted;
    }

    public override void stopTracking()
    {
        base.stopTracking();
        Singleton<GlobalCallbacksManager>.Instance.onSingleplayerGameCompleted -= missionCompleted;
    }

    public override bool isEligible()
    {
        // Offered only while the player's best for the level is below minStarsAchieved, so a
        // result already reached is not handed out again.
        if (LevelsProgressManager.getStarsAchieved(levelId) >= minStarsAchieved)
            return false;
        return base.isEligible();
    }

    void missionCompleted(int levelId, List<int> clonesUsed, float time)
    {
        if (levelId != this.levelId)
            return;
        if (clonesUsed.Count > maxClonesUsed)
            return;
        if (!hasAchievedEnoughStars(levelId, clonesUsed.Count))
            return;
        
        incrementProgress();
    }

    /// <summary>
    /// Stars are judged from the clone count against the level's thresholds. For example,
    /// minStarsAchieved 2 with TwoStarsCloneCount 4 passes 4 clones and fails 5. Values outside 1
    /// to 3 always pass.
    /// </summary>
    bool hasAchievedEnoughStars(int levelid, int clonesUsed)
    {
        LevelSettings level = LevelsSettings.getSettings().getLevel(this.levelId);
        if (minStarsAchieved == 3 && clonesUsed > level.ThreeStarsCloneCount)
            return false;
        if (minStarsAchieved == 2 && clonesUsed > level.TwoStarsCloneCount)
            return false;
        if (minStarsAchieved ==1 && clonesUsed > level.OneStarCloneCount)
            return false;
        return true;
    }
}
