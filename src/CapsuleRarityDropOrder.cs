/*
 * Asset holding the ordered unit drops that CapsuleSettings walks through for one rarity.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName = "Capsules/DropOrder")]
public class CapsuleRarityDropOrder : ScriptableObject
{
    [SerializeField]
    public UnitDrop[] drops;
}
