/*
 * Asset type, created from the Singleplayer/Level menu, holding one level's data: scene build
 * index, texts, card sprites, level type, enemy level, clone counts per star rating, reward
 * capsule and overflight options. Most values are private serialized fields behind read-only
 * properties, so code can read them but not change them.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Singleplayer/Level")]
public class LevelSettings: ScriptableObject {

	public enum LevelType {DEATHMATCH, DESTROY_MACHINE, DEFEND_MACHINE, BOSS_FIGHT}

	/// <summary>
	/// LevelsSettings.getLevel matches this against the current build index to find the asset.
	/// </summary>
	public int buildIndex;
	[Multiline]
	public string levelName;
	public Sprite doubleCard;
	public bool noDetailCard;
	[Multiline]
	public string levelCopywriting;
	[Tooltip("Optional goal text. Will be used instead of default goal text in level detail dialog.")]
	public string levelGoal;
	public LevelType type;
	public Sprite levelCardSprite;
	public bool hasCinematics;
	public bool noPreviewOrCinematics;

	[SerializeField]
	private int enemyLevel = 0;

	public int EnemyLevel { get { return enemyLevel; } }
    public bool singleStarLevel;

	[SerializeField]
	private int threeStarsCloneCount;
	public int ThreeStarsCloneCount { get { return threeStarsCloneCount; } }

	[SerializeField]
	private int twoStarsCloneCount;
	public int TwoStarsCloneCount { get { return twoStarsCloneCount; } }

	[SerializeField]
	private int oneStarCloneCount;
	public int OneStarCloneCount { get { return oneStarCloneCount; } }

	[SerializeField]
	private CapsuleType rewardCapsule;
	public CapsuleType RewardCapsule { get { return rewardCapsule; } }

	[SerializeField]
	private bool overflightAvailable = true;
	public bool OverflightAvailable { get { return overflightAvailable; } }

	[SerializeField]
	private bool overflightToRight = true;
	public bool OverflightToRight { get { return overflightToRight; } }

	[SerializeField]
	private float overflightDistance = 70f;
	public float OverflightDistance { get { return overflightDistance; } }
}
