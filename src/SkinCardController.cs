/*
 * Sets up one skin card in the base edit UI from a BaseSkin and forwards clicks to an action
 * supplied by the caller. initialise stores the skin and the action, fills the sprite and name,
 * sets the lock and buy display, and picks a rarity frame. checkState can be run again later to
 * refresh the lock and buy display alone.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// controller of a skin card in base edit ui
/// </summary>
public class SkinCardController : MonoBehaviour
{
    [SerializeField]
    private Image img;
    [SerializeField]
    private Text header;
    [SerializeField]
    private Image rarityImg;
    [Space()]
    [SerializeField]
    private GameObject buyButton;
    [SerializeField]
    private GameObject locked;
    [SerializeField]
    private Text buyPrice;
    [Space()]
    [SerializeField]
    private Material lockedMaterial;

    [Space()]
    [SerializeField]
    private Sprite commonRaritySprite;
    [SerializeField]
    private Sprite rareRaritySprite;
    [SerializeField]
    private Sprite epicRaritySprite;

    private Action onClick;

    /// <summary>
    /// Skin read by checkState, so initialise must run before it.
    /// </summary>
    private BaseSkin content;

    /// <summary>
    /// in initialises the card view by passing data and setting up the card
    /// </summary>
    /// <param name="content"></param>
    /// <param name="onClick"></param>
    public void initialise(BaseSkin content, Action onClick)
    {
        gameObject.SetActive(true);
        this.onClick = onClick;
        this.content = content;

        img.sprite = content.getCardSprite();
        header.text = content.getSkinName();
        checkState();

        // Rarities outside these three leave the frame sprite unchanged.
        switch (content.getRarity())
        {
            case UnityRarity.COMMON:
                rarityImg.sprite = commonRaritySprite;
                break;
            case UnityRarity.RARE:
                rarityImg.sprite = rareRaritySprite;
                break;
            case UnityRarity.EPIC:
                rarityImg.sprite = epicRaritySprite;
                break;
        }
    }

    /// <summary>
    /// configures the buttons and 'buy requirement' tags
    /// </summary>
    public void checkState()
    {
        // Unlocked skins show neither the lock nor a price. Otherwise the card is locked when the
        // required rating exceeds the player's, as with 1500 required against 1400. It is buyable
        // for its coin cost when the rating is equal or higher.
        if (Singleton<UserProgressManager>.Instance.getBaseProgress().isSkinUnlocked(content.getId()))
        {
            locked.SetActive(false);
            buyButton.SetActive(false);
            img.material = null;
        }
        else if (content.getRatingRequired() > Singleton<SkirmishRatingManager>.Instance.getRating())
        {
            locked.SetActive(true);
            buyButton.SetActive(false);
            // The locked material marks the image as unavailable. The other branches set the
            // material back to null so a card whose state changes loses it.
            img.material = lockedMaterial;
        }
        else
        {
            locked.SetActive(false);
            buyButton.SetActive(true);
            buyPrice.text = "" + content.getCoinCost();
            img.material = null;
        }
    }

    /// <summary>
    /// on button click event
    /// </summary>
    public void clicked()
    {
        // Invokes the action passed to initialise; no action is set before that call.
        onClick();
    }
}
