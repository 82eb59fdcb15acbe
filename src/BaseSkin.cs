/*
 * Holds one base skin as an asset: its id, in-game and preview prefabs, name, sprites, rarity,
 * rating requirement and coin cost, with ProInt values unwrapped by their getters.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Base/Skin")]
public class BaseSkin : ScriptableObject
{

    [SerializeField]
    ProInt id;
    [SerializeField]
    GameObject skinPrefab;
    /// <summary>
    /// BaseDetailNavigator instantiates this and reads a BaseBackgroundScroller from it. Without
    /// that component, the navigator's initialise call throws.
    /// </summary>
    [SerializeField]
    GameObject previewPrefab;
    [SerializeField]
    string skinName;
    [SerializeField]
    Sprite cardSprite;
    [SerializeField]
    Sprite detailSprite;
    [SerializeField]
    UnityRarity rarity;
    [SerializeField]
    ProInt ratingRequired = new ProInt(0);
    /// <summary>
    /// When not set on the asset, the coin cost and rating requirement both default to 0.
    /// </summary>
    [SerializeField]
    ProInt coinCost = new ProInt(0);

    public int getId()
    {
        return id.getValue();
    }

    public GameObject getPreviewPrefab()
    {
        return previewPrefab;
    }

    public GameObject getSkinPrefab()
    {
        return skinPrefab;
    }

    public int getRatingRequired()
    {
        return ratingRequired.getValue();
    }

    public int getCoinCost()
    {
        return coinCost.getValue();
    }

    public string getSkinName()
    {
        return skinName;
    }

    public Sprite getCardSprite()
    {
        return cardSprite;
    }

    public Sprite getDetailSprite()
    {
        return detailSprite;
    }

    public UnityRarity getRarity()
    {
        return rarity;
    }
}
