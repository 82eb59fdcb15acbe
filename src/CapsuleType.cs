/*
 * Holds the configuration of one capsule kind as a ScriptableObject asset: visuals read by the
 * display controllers, and reward ranges that openCapsule rolls into a merged list of
 * CapsuleFinalDrop entries. Opening time prefers a remote config value over the serialized hours.
 * CapsuleDrop entries form chains through alternativeDrop, and getMinMaxCardCount sums their
 * amounts per rarity.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[CreateAssetMenu (menuName="Capsules/CapsuleType")]
public class CapsuleType : ScriptableObject {
	[SerializeField] private int capsuleId;
	[SerializeField] private int openingHours;
	[SerializeField] private int minCoins;
	[SerializeField] private int maxCoins;
	[SerializeField] private int minDna;
	[SerializeField] private int maxDna;
	[SerializeField] private CapsuleDrop[] drops;
	[SerializeField] private GameObject prefab;
	[SerializeField] private GameObject previewPrefab;
	[SerializeField] private CapsuleColor color;
	[SerializeField] private Material laserMaterial;
	[SerializeField] private Sprite backgroundTexture;
	[SerializeField] private Sprite wholeCapsuleSprite;
	[SerializeField] private Sprite lockedCapsuleTopPart;
	[SerializeField] private Sprite lockedCapsuleTopPart2;
	[SerializeField] private Sprite topClosure;
	[SerializeField] private Sprite botClosure;
	[SerializeField] private Color particleColor;
	[SerializeField] private Color glowColor;
	[SerializeField] private Color energyBlastColor;
	[SerializeField] private Color energyBlastOverlayColor;
	[SerializeField] private Color textColor;
	[SerializeField] private Sprite icon;
	[SerializeField] private string capsuleName = "Untitled";
	[SerializeField] private string capsuleNameShort = "Untitled";

	public string CapsuleName {
		get { return capsuleName; }
	}

	public string CapsuleNameShort {
		get { return capsuleNameShort; }
	}

	public int CapsuleId {
		get { return capsuleId; }
	}

	public CapsuleColor Color {
		get { return color; }
	}

	public GameObject Prefab {
		get { return prefab; }
	}

	public GameObject PreviewPrefab {
		get { return previewPrefab; }
	}

	public Material LaserMaterial {
		get { return laserMaterial; }
	}

	public Sprite BackgroundTexture {
		get { return backgroundTexture; }
	}

	public Sprite WholeCapsuleSprite {
		get { return wholeCapsuleSprite; }
	}

	public Sprite LockedCapsuleTopPart {
		get { return lockedCapsuleTopPart; }
	}

	public Sprite LockedCapsuleTopPart2 {
		get { return lockedCapsuleTopPart2; }
	}

	public Color ParticleColor {
		get { return particleColor; }
	}

	public Color EnergyBlastColor {
		get { return energyBlastColor; }
	}

	public Color EnergyOverlayBlastColor {
		get { return energyBlastOverlayColor; }
	}

	public Color GlowColor {
		get { return glowColor; }
	}
	
	public Color TextColor {
		get { return textColor; }
	}

	public Sprite Icon {
		get { return icon; }
	}

	public Sprite TopClosure {
		get { return topClosure; }
	}

	public Sprite BotClosure {
		get { return botClosure; }
	}

	public virtual List<CapsuleFinalDrop> openCapsule () {
		List<CapsuleFinalDrop> result = new List<CapsuleFinalDrop> ();
		// Random.Range on ints excludes the upper bound, hence the + 1 so maxDna and maxCoins can
		// be rolled. DNA and coins are added only when their roll is above zero.
		int generatedDna = UnityEngine.Random.Range (minDna, maxDna + 1);
		int generatedCoins = UnityEngine.Random.Range (minCoins, maxCoins + 1);

		if (generatedDna > 0) {
			CapsuleFinalDrop addition = new CapsuleFinalDrop ();
			addition.isDna = true;
			addition.amount = generatedDna;
			result.Add (addition);
		}
		if (generatedCoins > 0) {
			CapsuleFinalDrop addition = new CapsuleFinalDrop ();
			addition.isCoins = true;
			addition.amount = generatedCoins;
			result.Add (addition);
		}
		foreach (CapsuleDrop drop in drops) {
			CapsuleDrop finalDrop = drop;
			// Rolls 1 to 100 for each link; a link passes when its dropChance is at least the
			// roll, otherwise the next alternative is tried with a fresh roll. Chance 30 with roll
			// 45 falls through; chance 100 always passes and 0 always fails. A chain with no
			// passing link yields nothing.
			while (finalDrop.dropChance < UnityEngine.Random.Range (1, 101)) {
				if (finalDrop.alternativeDrop != null) {
					finalDrop = finalDrop.alternativeDrop;
				} else {
					finalDrop = null;
					break;
				}
			}
			if (finalDrop == null) {
				continue;
			}
			CapsuleFinalDrop addition = new CapsuleFinalDrop();
			addition.amount = UnityEngine.Random.Range (finalDrop.minAmount, finalDrop.maxAmount + 1);
			// Only drops flagged both clone and equipment produce an entry; a unitId of 0 from the
			// settings zeroes the amount, so the entry is skipped below.
			if (finalDrop.clone && finalDrop.equipment) {
				addition.unitId = CapsuleSettings.getSettings().getRecommendedDrop(finalDrop.rarity);
				if (addition.unitId == 0) {
					addition.amount = 0;
				}
			} else if (finalDrop.clone) {
				throw new NotImplementedException();
			} else if (finalDrop.equipment) {
				throw new NotImplementedException();
			} else {
				throw new Exception ("Neither clone nor equipment selected!");
			}
			if (addition.amount > 0) {
				bool affixed = false;
				// Merges into an existing entry of the same kind and unitId; card entries never
				// match coins or DNA because those flags differ.
				foreach (CapsuleFinalDrop res in result) {
					if (res.isCoins == addition.isCoins && res.isDna == addition.isDna && addition.unitId == res.unitId) {
						res.amount += addition.amount;
						affixed = true;
					}
				}
				if (!affixed) {
					result.Add (addition);
				}
			}
		}
		return result;
	}

	public int MinCoins {
		get { return minCoins; }
	}

	public int MaxCoins {
		get { return maxCoins; }
	}

	public int MinDna {
		get { return minDna; }
	}

	public int MaxDna {
		get { return maxDna; }
	}

	public int OpeningHours {
		// A remote value of 0 is treated as unset and falls back to the serialized openingHours.
		get { return Singleton<RemoteConfigManager>.Instance.getCapsuleOpenHours(capsuleId) is var res && res != 0 ? res : openingHours; }
	}

	public int[] getMinMaxCardCount (UnityRarity rarity) {
		int[] res = new int[2];
		foreach (CapsuleDrop drop in drops) {
			if (drop.rarity != rarity) {
				continue;
			}
			// The minimum counts only drops with dropChance of 100 or more, the maximum counts
			// every drop of the rarity, and alternative drops are not followed. Drops (100%, 1 to
			// 2) and (50%, 1 to 3) give {1, 5}.
			if (drop.dropChance >= 100) {
				res[0] += drop.minAmount;
			}
			res[1] += drop.maxAmount;
		}
		return res;
	}
}

[Serializable]
public class CapsuleDrop {
	[SerializeField] public UnityRarity rarity;
	[SerializeField] public bool clone;
	[SerializeField] public bool equipment;
	[SerializeField] public int minAmount;
	[SerializeField] public int maxAmount;
	[SerializeField] public int dropChance;
	/// <summary>
	/// Next candidate tried when this drop's chance roll fails; null ends the chain.
	/// </summary>
	[SerializeField] public CapsuleDrop alternativeDrop;
}

/// <summary>
/// One rolled reward: coins, DNA, or a unit identified by unitId, with its amount.
/// </summary>
public class CapsuleFinalDrop {
	public bool isCoins;
	public bool isDna;
	public int unitId;
	public int amount;
}
