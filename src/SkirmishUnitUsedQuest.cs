/*
 * A quest that counts uses of one unit type in ranked skirmish matches, optionally only in
 * victories. It listens only between startTracking and stopTracking.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CapsuleQuest", menuName = "Quest/Skirmish unit used")]
public class SkirmishUnitUsedQuest : Quest {

    [SerializeField]
    private bool winNeeded;
    [SerializeField]
    private UnitType unit;

    public override void startTracking(System.Action onQuestCompleted, int index)
    {
        base.startTracking(onQuestCompleted, index);
        Singleton<GlobalCallbacksManager>.Instance.onSkirmishRankedEnded += matchEnded;
    }

    void matchEnded(GlobalCallbacksManager.SkirmishMatchResultData obj)
    {
        if (winNeeded && obj.result != SkirmishMatchResult.VICTORY)
            return;

        // Each occurrence adds one across attack clones, defence clones and base slots, so two in
        // attack and one in the base add three.
        foreach (int id in obj.clonesUsedAttack)
            if (id == (int)unit)
                incrementProgress();

        foreach (int id in obj.clonesUsedDefend)
            if (id == (int)unit)
                incrementProgress();

        foreach (int id in obj.cloneBase.SlotContent)
            if (id == (int)unit)
                incrementProgress();
    }

    public override bool isEligible()
    {
        // Eligible once the unit's level is above zero; the base eligibility check is not
        // consulted.
        return Singleton<UserProgressManager>.Instance.getUnitLevel((int)unit) > 0;
    }

    public override void stopTracking()
    {
        base.stopTracking();
        Singleton<GlobalCallbacksManager>.Instance.onSkirmishRankedEnded -= matchEnded;
    }
}
