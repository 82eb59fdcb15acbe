/*
 * Purchase confirmation dialog. initialise stores a callback, fills in the item text, icon and
 * price, and shows the coin or DNA icon. It colours the price red when the current balance is
 * short. confirm rechecks the balance, then either runs the callback or opens the
 * not-enough-currency dialog, and always hides, dropping the stored callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShopPurchaseConfirmationDialogController : MonoBehaviour {

	[SerializeField] private Image icon;
	[SerializeField] private Text header;
	[SerializeField] private Text nameText;
	[SerializeField] private Text priceText;
	[SerializeField] private GameObject dnaIcon;
	[SerializeField] private GameObject coinIcon;
	private bool coinsOrDna;
	private int price;
	private Action confirmedAction;

    public void initialise(Action onConfirmed, string name, string item, Sprite image, int price, bool coinsOrDna) {
    	gameObject.SetActive(true);
    	confirmedAction = onConfirmed;
    	header.text = "buy " + item + "?";
    	nameText.text = name;
    	icon.sprite = image;
    	priceText.text = string.Empty + price;
    	this.coinsOrDna = coinsOrDna;
    	this.price = price;
    	dnaIcon.SetActive(!coinsOrDna);
    	coinIcon.SetActive(coinsOrDna);

    	// Example: 80 coins against a price of 100 turns the price text red.
    	if ((coinsOrDna ? Singleton<CurrencyManager>.Instance.GetCurrentCoins() : Singleton<CurrencyManager>.Instance.GetCurrentDNA()) < price) {
    		priceText.color = Color.red;
    	} else {
    		priceText.color = Color.white;
    	}
    }

    public void confirm() {
    	// Checked again because the balance may have changed while the dialog was open.
    	if ((coinsOrDna ? Singleton<CurrencyManager>.Instance.GetCurrentCoins() : Singleton<CurrencyManager>.Instance.GetCurrentDNA()) < price) {
    		ShopNavigator.instance.showNotEnoughtCoinsDialog(coinsOrDna);
    	} else {
    		confirmedAction();
    	}
    	hide();
    }

    public void hide() {
    	// Dropping the callback means a later confirm cannot repeat an earlier purchase.
    	confirmedAction = null;
    	gameObject.SetActive(false);
    }
}
