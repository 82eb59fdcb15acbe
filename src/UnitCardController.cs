/*
 * Fills one card in the unit list with price, name, image and level, and styles it by
 * affordability. When current money is below the blue price, the card is dimmed and its Toggle
 * disabled; otherwise it gets its rarity frame and is reported as available. setSelected passes
 * the unit to the callback given in setup and sets the animator's selected bool from the toggle
 * state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UnitCardController : MonoBehaviour
{
    [SerializeField] private Text price;
    [SerializeField] private Image img;
    [SerializeField] private Image card;
    [SerializeField] private Text unitName;

    [SerializeField] private Image lvlCard;
    [SerializeField] private Text lvlText;

    [SerializeField] private Sprite[] rarityCards;
    [SerializeField] private Color lowMoneyTeColor;
    [SerializeField] private Material lowMoneyShader;

    private PlayerUnit unit;

    private Action<PlayerUnit> selectedAction;

    public void setup(PlayerUnit unit, Action<PlayerUnit> selectedAction)
    {
        this.selectedAction = selectedAction;
        
        price.text = string.Empty + unit.getIUnitBluePrice();
        this.unitName.text = unit.UnitName;
        this.img.sprite = unit.Card;

        lvlText.text = string.Empty + Singleton<UserProgressManager>.Instance.getUnitLevel(unit.UnitId);

        if (MoneyManager.instance.getMoney() < unit.getIUnitBluePrice())
        {
            img.material = lowMoneyShader;
            card.material = lowMoneyShader;
            lvlCard.material = lowMoneyShader;
            lvlText.color = new Color(1,1,1,0.5f);
            price.color = lowMoneyTeColor;
            GetComponent<Toggle>().enabled = false;
        }
        else
        {
            // The rarity value is used as an index into rarityCards, so the array needs one sprite
            // per rarity, in enum order.
            card.sprite = rarityCards[(int)unit.getUnitRarity()];
            Singleton<GlobalCallbacksManager>.Instance.unitAvailableIngame(unit.UnitId, gameObject);
        }
        this.unit = unit;
    }

    public void setSelected()
    {
        selectedAction(unit);
        GetComponent<Animator>().SetBool("selected", GetComponent<Toggle>().isOn);
    }
}
