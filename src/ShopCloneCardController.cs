/*
 * Shop card for one player unit. initialise activates it and fills the name and icon, and a click
 * opens that unit's detail in the shop.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopCloneCardController : MonoBehaviour
{
    [SerializeField] private Text unitName = null;
    [SerializeField] private Text price = null;
    [SerializeField] private Image icon = null;
    [SerializeField] private TutorialElement buyButtonTutorialElement = null;
    
    private PlayerUnit unit;

    /// <summary>
    /// Must run before clicked, which passes the stored unit on.
    /// </summary>
    public void initialise(PlayerUnit unit)
    {
        gameObject.SetActive(true);
        unitName.text = unit.UnitName;
        icon.sprite = unit.getIUnitIcon();
        this.unit = unit;
    }
    
    public void clicked()
    {
        ShopNavigator.instance.showUnitDetail(unit);
    }

    private void onUnitPurchased(int id, int price)
    {
        if (this.unit == null)
        {
            return;
        }
    }
}
