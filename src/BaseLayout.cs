/*
 * Holds one base layout as an asset: its id, rarity, counts, in-game and preview prefabs, name,
 * sprites, rating requirement, DNA cost and point capacity. The ProInt fields are unwrapped with
 * getValue in their getters. An asset left unset has capacity 500 and zero rating requirement and
 * cost.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Base/Layout")]
public class BaseLayout : ScriptableObject
{
    [SerializeField]
    ProInt id;
    [SerializeField]
    UnityRarity rarity;
    [SerializeField]
    int clones;
    [SerializeField]
    int equipment;
    [SerializeField]
    BaseController layoutPrefab;
    /// <summary>
    /// BaseDetailNavigator instantiates this for the editing preview and reads a
    /// BaseLayoutPreviewController from it.
    /// </summary>
    [SerializeField]
    GameObject layoutPreviewPrefab;
    [SerializeField]
    string layoutName;
    [SerializeField]
    Sprite cardSprite;
    [SerializeField]
    Sprite detailSprite;
    [SerializeField]
    ProInt ratingRequired = new ProInt(0);
    [SerializeField]
    ProInt dnaCost = new ProInt(0);
    /// <summary>
    /// Used as the denominator of the navigator's points label, for example "320/500" with the
    /// default.
    /// </summary>
    [SerializeField]
    ProInt capacity = new ProInt(500);

    public int getId()
    {
        return id.getValue();
    }

    public GameObject getCurrentLayoutPreviewPrefab()
    {
        return layoutPreviewPrefab;
    }

    public GameObject getLayoutPrefab()
    {
        // The prefab is stored as a BaseController, and only its GameObject is returned.
        return layoutPrefab.gameObject;
    }

    public int getRatingRequired()
    {
        return ratingRequired.getValue();
    }

    public int getDnaCost()
    {
        return dnaCost.getValue();
    }

    public string getLayoutName()
    {
        return layoutName;
    }

    public Sprite getCardSprite()
    {
        return cardSprite;
    }

    public Sprite getDetailSprite()
    {
        return detailSprite;
    }

    public int getCapacity()
    {
        return capacity.getValue();
    }

    public int getClones()
    {
        return clones;
    }

    public int getEquipment()
    {
        return equipment;
    }

    public UnityRarity getRarity()
    {
        return rarity;
    }
}
