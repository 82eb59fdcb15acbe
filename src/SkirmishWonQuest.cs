/*
 * A quest that gains one step per skirmish win outside casual mode, subscribed to the win callback
 * only between startTracking and stopTracking.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SkirmWon", menuName = "Quest/Win skirmish")]
public class SkirmishWonQuest : Quest {

    public override void startTracking(System.Action onQuestCompleted, int index)
    {
        base.startTracking(onQuestCompleted, index);
        Singleton<GlobalCallbacksManager>.Instance.onSkirmishWon += skirmishWon;
    }

    void skirmishWon(bool casualMode)
    {
        if(!casualMode)
            incrementProgress();
    }

    public override void stopTracking()
    {
        base.stopTracking();
        Singleton<GlobalCallbacksManager>.Instance.onSkirmishWon -= skirmishWon;
    }
}
