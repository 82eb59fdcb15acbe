using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// controls the single unit/equipment cards in the base edit selection
/// </summary>
public class BaseSlotContentCardController : MonoBehaviour
{
    [SerializeField]
    private Image img;
    [SerializeField]
    private Text header;
    [SerializeField]
    private Text lvl;
    [SerializeField]
    private Text price;

    [SerializeField]
    private Image capacityIcon;
    [SerializeField]
    private Sprite lowCapacitySprite;

    private Action onClick;

    /// <summary>
    /// initilaises the card by passing the content (equipment or unit) to the card and an action which should be looped into it
    /// </summary>
    /// <param name="content"></param>
    /// <param name="onClick"></param>
    public void initialise(IUnit content, bool canAfford, Action onClick)
    {
        gameObject.SetActive(true);
        this.onClick = onClick;

        img.sprite = content.getIUnitIcon();
        header.text = content.getIUnitName();
        price.text = "" + content.getIUnitBaseCapacity();
        lvl.text = "" + content.getIUnitLevel();

        // The card is shown regardless, so content that does not fit can still be opened in
        // detail.
        if(!canAfford)
        {
            capacityIcon.sprite = lowCapacitySprite;
        }
    }

    /// <summary>
    /// on ui button clicked
    /// </summary>
    public void clicked()
    {
        onClick();
    }
}
