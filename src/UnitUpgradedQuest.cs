/*
 * A quest that counts unit upgrades: ids below 200 when clone is set, and ids of 200 and up when
 * equipment is set. For example, id 150 counts only when clone is set.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Quest", menuName = "Quest/Unit upgrade")]
public class UnitUpgradedQuest : Quest {

	[SerializeField]
	private bool clone;
	[SerializeField]
	private bool equipment;

	public override void startTracking(System.Action onQuestCompleted, int index)
	{
		base.startTracking(onQuestCompleted, index);
		Singleton<GlobalCallbacksManager>.Instance.onUnitUpgraded += unitUpgraded;
	}

	public override void stopTracking()
	{
		base.stopTracking();
		Singleton<GlobalCallbacksManager>.Instance.onUnitUpgraded -= unitUpgraded;
	}

	void unitUpgraded(int id)
	{
		if(clone && id < 200)
			incrementProgress();
		else if(equipment && id > 199)
			incrementProgress();
	}
}
