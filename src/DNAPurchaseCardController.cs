/*
 * Shop card that trades a fixed coin price for a fixed DNA amount. The card asks the shop's
 * confirmation dialog to call purchase, and that callback spends the coins and shows the DNA drop.
 */
using UnityEngine;
using UnityEngine.UI;

public class DNAPurchaseCardController : MonoBehaviour
{
    [SerializeField] private ProInt dnaAmount = null;
    [SerializeField] private ProInt coinPrice = null;
    [SerializeField] private Text priceText = null;
    [SerializeField] private Sprite purchaseSprite = null;

    private void Start()
    {
        priceText.text = string.Empty + coinPrice.getValue();
    }

    public void clicked()
    {
        // The last argument, true, marks the price as coins. purchase runs only if the dialog
        // invokes it.
        ShopNavigator.instance.showConfirmationDialog(new System.Action(this.purchase), dnaAmount.getValue() + string.Empty, dnaAmount.getValue() + " dna", purchaseSprite, coinPrice.getValue(), true);
    }

    private void purchase()
    {
        Singleton<CurrencyManager>.Instance.SpendCoins(coinPrice.getValue());
        Singleton<mSfxManager>.Instance.playClip(mSfxClip.COINS_DROP, 0.5f);
        // Passes false and the DNA amount to the top bar's currency drop, starting from this
        // card's rect.
        TopBarController.Instance.showCurrencyDrop(false, dnaAmount.getValue(), GetComponent<RectTransform>());
    }
}
