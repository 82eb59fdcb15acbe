using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// layout card controller for showing different layouts in the base editing environment
/// </summary>
public class LayoutCardController : MonoBehaviour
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

    private BaseLayout content;

    /// <summary>
    /// intialises refs of the card layout to visual and logical layout elements; also sets unlocked state
    /// </summary>
    /// <param name="content"></param>
    /// <param name="onClick"></param>
    public void initialise(BaseLayout content, Action onClick)
    {
        gameObject.SetActive(true);
        this.onClick = onClick;
        this.content = content;

        img.sprite = content.getCardSprite();
        header.text = content.getLayoutName();
        checkState();
        
        // Rarities outside the three cases keep the template sprite.
        switch(content.getRarity())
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
    /// configures the card to be opened, needs to be purchased or locked due to rating level
    /// </summary>
    public void checkState()
    {
        if (Singleton<UserProgressManager>.Instance.getBaseProgress().isLayoutUnlocked(content.getId()))
        {
            locked.SetActive(false);
            buyButton.SetActive(false);
            img.material = null;
        }
        else if (content.getRatingRequired() > Singleton<SkirmishRatingManager>.Instance.getRating())
        {
            locked.SetActive(true);
            buyButton.SetActive(false);
            img.material = lockedMaterial;
        }
        else
        {
            locked.SetActive(false);
            buyButton.SetActive(true);
            buyPrice.text = "" + content.getDnaCost();
            img.material = null;
        }
    }

    /// <summary>
    /// on button click
    /// </summary>
    public void clicked()
    {
        onClick();
    }
}
