/*
 * Shows one base skin's detail panel and sets its buttons for one of three states: owned, locked
 * by rating, or purchasable. show stores the skin, fills the preview and name, then calls
 * checkState. The selection controller calls checkState again after a purchase so the panel
 * reflects saved progress and the current rating.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinDetailController : MonoBehaviour
{
    /*---------------------- OWN VARIABLES ------------------------*/

    [SerializeField]
    private Text header;
    [SerializeField]
    private Image preview;
    [SerializeField]
    private GameObject buyButton;
    [SerializeField]
    private GameObject selectButton;
    [SerializeField]
    private GameObject selected;
    [SerializeField]
    private GameObject locked;
    [SerializeField]
    private Text buyPrice;
    [SerializeField]
    private Text ratingText;
    [SerializeField]
    private RatingEmblemController ratingEmblem;
    [SerializeField]
    private Material lockedMaterial;

    /// <summary>
    /// Set only by show, so checkState must not run before show has been called once.
    /// </summary>
    private BaseSkin content;

    /*---------------------- OWN CODE -----------------------------*/

    public void show(BaseSkin layout)
    {
        gameObject.SetActive(true);
        this.content = layout;

        preview.sprite = layout.getDetailSprite();
        header.text = layout.getSkinName();

        checkState();
    }

    public void checkState()
    {
        // Ownership is checked first, so an unlocked skin never shows the rating lock. An owned
        // skin shows either the select button or the selected marker, decided by comparing its id
        // with the current base skin.
        if (UserProgressManager.Instance.getBaseProgress().isSkinUnlocked(content.getId()))
        {
            locked.SetActive(false);
            buyButton.SetActive(false);
            preview.material = null;

            if (UserProgressManager.Instance.getBaseProgress().getCurrentBaseSkin().getId() == content.getId())
            {
                selectButton.SetActive(false);
                selected.SetActive(true);
            }
            else
            {
                selectButton.SetActive(true);
                selected.SetActive(false);
            }
        }
        else if (content.getRatingRequired() > SkirmishRatingManager.Instance.getRating())
        {
            // Reached only for an unowned skin whose required rating exceeds the player's. A
            // requirement of 500 with a rating of 320 locks it, while a rating of 500 is not
            // greater and falls through to the buy state.
            selectButton.SetActive(false);
            locked.SetActive(true);
            buyButton.SetActive(false);
            preview.material = lockedMaterial;
            selected.SetActive(false);
            ratingText.text = content.getRatingRequired() + string.Empty;
            ratingEmblem.showRating(content.getRatingRequired());
        }
        else
        {
            selectButton.SetActive(false);
            locked.SetActive(false);
            buyButton.SetActive(true);
            buyPrice.text = string.Empty + content.getCoinCost();
            preview.material = null;
            selected.SetActive(false);
        }
    }

    public void hide()
    {
        gameObject.SetActive(false);
    }

    /*-------------------------------------------------------------*/
}
