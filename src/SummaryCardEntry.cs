/*
 * Fills one summary card with the icon for coins, DNA or the dropped unit and a "+amount" label.
 */
using UnityEngine;
using UnityEngine.UI;

public class SummaryCardEntry : MonoBehaviour {

    public CapsuleFinalDrop lootData { get; private set; }

    [SerializeField] private Sprite coinSprite;
	[SerializeField] private Sprite dnaSprite;

    [SerializeField] private Image image;
    [SerializeField] private Text amountText;

    public void Set(CapsuleFinalDrop data, int iReversed) {
        this.lootData = data;

        if (lootData.isCoins)
        {
            this.SetCoins();
        }
		else if (lootData.isDna){
			this.SetDNA ();
		}
        else
        {
            this.SetUnitEquip();
        }

        this.amountText.text = "+" + data.amount.ToString();

        // Resets to the parent's origin so the parent layout group can place the card.
        this.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Virtual, so a subclass can change how each drop kind is shown.
    /// </summary>
    protected virtual void SetCoins() {
        this.image.sprite = this.coinSprite;
    }

	protected virtual void SetDNA(){
		this.image.sprite = this.dnaSprite;
	}

    protected virtual void SetUnitEquip()
    {
        IUnit unit = UnitsSettings.getIUnit(this.lootData.unitId);

        this.image.sprite = unit.getIUnitIcon();
    }
}
