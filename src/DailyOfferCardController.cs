/*
 * Card for one daily offer of unit cards, paid in coins or DNA. show fills the card and the
 * purchase fields. clicked opens a confirmation dialog, and purchaseConfirmed charges the price,
 * grants the cards and saves a sold flag keyed by the offer id. lockCard then grays the card out
 * and clears the unit. Because lockCard nulls unit, clicked relies on isLocked to avoid reading it
 * afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyOfferCardController : MonoBehaviour
{
    [SerializeField] private Text header = null;
    [SerializeField] private Image[] icons = null;
    [SerializeField] private Text priceText = null;
    [SerializeField] private GameObject coin = null;
    [SerializeField] private GameObject dna = null;
    [SerializeField] private Text countText = null;
    [SerializeField] private Image card = null;
    [SerializeField] private Sprite commonSprite = null;
    [SerializeField] private Sprite rareSprite = null;
    [SerializeField] private Sprite epicSprite = null;
    [SerializeField] private GameObject locked = null;
    [SerializeField] private GameObject notLocked = null;
    [SerializeField] private Material grayscale = null;
    
    private IUnit unit;
    private int price;
    private bool coinsOrDna;
    private int count;
    private int id;
    private bool isLocked;

    public void show(IUnit unit, int count, int price, bool coinsOrDna, int id)
    {
        isLocked = false;

        // For a unit still at level 0, both price and count are multiplied by 10. For example, +5
        // cards for 20 becomes +50 cards for 200, and the stored fields and labels use the scaled
        // values.
        if (Singleton<UserProgressManager>.Instance.getUnitLevel(unit.getIUnitId()) == 0)
        {
            price *= 10;
            count *= 10;
        }
        this.id = id;
        this.unit = unit;
        this.price = price;
        this.coinsOrDna = coinsOrDna;
        this.count = count;

        // Undoes lockCard's changes, so a sold card can be shown again as an open offer.
        locked.SetActive(false);
        notLocked.SetActive(true);
        card.material = null;

        header.text = unit.getIUnitName();
        foreach (Image image in icons)
        {
            image.sprite = unit.getIUnitIcon();
        }
        priceText.text = price + string.Empty;

        // true means a coin price and false a DNA price; exactly one currency icon is visible.
        coin.SetActive(coinsOrDna);
        dna.SetActive(!coinsOrDna);
        countText.text = "+" + count;
        // Rarities other than these three keep the previous sprite.
        if (unit.getUnitRarity() == UnityRarity.COMMON)
        {
            card.sprite = commonSprite;
        }
        else if (unit.getUnitRarity() == UnityRarity.RARE)
        {
            card.sprite = rareSprite;
        }
        else if (unit.getUnitRarity() == UnityRarity.EPIC)
        {
            card.sprite = epicSprite;
        }
    }

    public void lockCard()
    {
        isLocked = true;
        // After this, unit is null, so every path that uses unit must check isLocked first.
        unit = null;
        header.text = "sold";

        locked.SetActive(true);
        notLocked.SetActive(false);
        card.material = grayscale;
        card.sprite = epicSprite;
    }

    public void clicked()
    {
        if (!isLocked)
        {
            ShopNavigator.instance.showConfirmationDialog(this.purchaseConfirmed, "+" + count, unit.getIUnitName(), unit.getIUnitIcon(), price, coinsOrDna);
        }
        else
        {
            ToastMessageManager.showMessage("Sold out!", null, 0f);
        }
    }

    private void purchaseConfirmed()
    {
        Singleton<mSfxManager>.Instance.playClip(mSfxClip.COINS_DROP, 0.5f);
        if (coinsOrDna)
        {
            Singleton<CurrencyManager>.Instance.SpendCoins(this.price);
        }
        else
        {
            Singleton<CurrencyManager>.Instance.SpendDNA(this.price);
        }
        Singleton<UserProgressManager>.Instance.addUnitCards(unit.getIUnitId(), this.count);
        // Persists the sold state under a key that ends with this card's id, so each offer slot
        // has its own flag.
        PlayerPrefsPlus.SetBool("crd457sld" + id, true);
        lockCard();
    }
}
