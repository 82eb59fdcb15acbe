/*
 * Fills the layout detail panel from a BaseLayout and sets its buttons according to the unlock
 * state. show stores the layout, copies its sprite, name, capacity, clone and equipment counts
 * into the texts, and then calls checkState, which reads the stored layout. checkState can be
 * called again after a purchase to refresh the buttons without reloading the texts.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// controls the layout detail slideup panel; a panel displaying more detailled information about basic stats of a base layout (and buttons to unlock the layout)
/// </summary>
public class LayoutSelectionDetailController : MonoBehaviour
{
    [SerializeField]
    private Text header;
    [SerializeField]
    private Image preview;
    [SerializeField]
    private Text capacity;
    [SerializeField]
    private Text clones;
    [SerializeField]
    private Text equipment;

    [Space()]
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

    [Space()]
    [SerializeField]
    private Material lockedMaterial;

    /// <summary>
    /// Layout last passed to show. checkState reads it, so show must run first.
    /// </summary>
    private BaseLayout content;

    /// <summary>
    /// initliases the detail elements from the content
    /// </summary>
    /// <param name="layout"></param>
    public void show(BaseLayout layout)
    {
        gameObject.SetActive(true);
        content = layout;

        preview.sprite = layout.getDetailSprite();
        header.text = layout.getLayoutName();
        capacity.text = layout.getCapacity() + "";
        clones.text = layout.getClones() + "";
        equipment.text = layout.getEquipment() + "";

        checkState();
    }

    /// <summary>
    /// checks if action can be done with the layout selection (requirements)
    /// </summary>
    public void checkState()
    {
        // There are three exclusive states: unlocked, locked by rating, or buyable. An unlocked
        // layout shows either the select button or the selected marker, depending on whether it is
        // the base's current layout.
        if (Singleton<UserProgressManager>.Instance.getBaseProgress().isLayoutUnlocked(content.getId()))
        {
            locked.SetActive(false);
            buyButton.SetActive(false);
            preview.material = null;

            if (Singleton<UserProgressManager>.Instance.getBaseProgress().getCurrentBaseLayout().getId() == content.getId())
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
        else if (content.getRatingRequired() > Singleton<SkirmishRatingManager>.Instance.getRating())
        {
            // Locked only when the required rating is strictly above the player's rating. With
            // 1200 required and a rating of 1200, the layout falls through to the buyable branch
            // instead.
            selectButton.SetActive(false);
            locked.SetActive(true);
            buyButton.SetActive(false);
            preview.material = lockedMaterial;
            selected.SetActive(false);

            ratingText.text = content.getRatingRequired() + "";
            ratingEmblem.showRating(content.getRatingRequired());
        }
        else
        {
            // Buyable shows only the buy button with the DNA cost. The preview material is reset
            // so no locked look carries over from a layout shown earlier.
            selectButton.SetActive(false);
            locked.SetActive(false);
            buyButton.SetActive(true);
            buyPrice.text = "" + content.getDnaCost();
            preview.material = null;
            selected.SetActive(false);
        }
    }

    /// <summary>
    /// hides the panel
    /// </summary>
    public void hide()
    {
        // Only deactivates the panel; the stored layout stays until the next show.
        gameObject.SetActive(false);
    }
}
