/*
 * Shows the current special offer from SpecialOffersManager: its text, a capsule preview, the DNA
 * and coin amounts, the store price, and a countdown to its end. When there is no offer, or the
 * countdown passes the end date, the panel hides itself and shows the daily offers object instead.
 * instance points here only while enabled. clicked starts the in-app purchase for the offer's IAP
 * name.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class SpecialOfferController : ShopModuleContainerController {

    public static SpecialOfferController instance;
    [SerializeField] private GameObject dailyOffers;
	[SerializeField] private Text offerText;
	[SerializeField] private RectTransform capsuleContainer;
	[SerializeField] private Text dnaCount;
	[SerializeField] private Text coinCount;
	[SerializeField] private Text duration;
	[SerializeField] private Text price;
	public RectTransform coin;
	public RectTransform dna;

	private SpecialOffer currentOffer;

    private void Start() {
    	// The offer is marked seen before it is fetched, even when none turns out to exist.
    	Singleton<SpecialOffersManager>.Instance.offerSeen();
    	SpecialOffer offer = Singleton<SpecialOffersManager>.Instance.getCurrentOffer();
    	currentOffer = offer;
    	if (offer == null) {
    		noOffer();
    		return;
    	}
    	offerText.text = offer.Text;
    	// worldPositionStays false keeps the prefab's local layout inside the container.
    	Instantiate(offer.Capsule.PreviewPrefab, capsuleContainer, false);
    	dnaCount.text = "+" + offer.Dna;
    	coinCount.text = "+" + offer.Coins;
        price.text = Singleton<IAPManager>.Instance.getItemPrice(offer.IAPName);
        StartCoroutine(durationRoutine());
    }

    private void OnEnable() {
        // Cleared in OnDisable, so other code sees null whenever the panel is hidden.
        instance = this;
    }

    private void OnDisable() {
        instance = null;
    }

    private IEnumerator durationRoutine()  {
    	// Refreshes every 5 seconds while an hour or more remains, and every second under an hour.
    	TimeSpan timeToEnd = currentOffer.EndDate - Singleton<TimeManager>.Instance.GetSecureDate();

    	while (timeToEnd.TotalSeconds > 0) {
    		if (timeToEnd.Hours > 0) {
    			duration.text = "offer ends in " + timeToEnd.Hours + "h " + timeToEnd.Minutes + "m";
    			yield return new WaitForSecondsRealtime(5);
    		} else {
    			duration.text = "offer ends in " + timeToEnd.Minutes + "m " + timeToEnd.Seconds + "s";
    			yield return new WaitForSecondsRealtime(1);
    		}
    		timeToEnd = currentOffer.EndDate - Singleton<TimeManager>.Instance.GetSecureDate();
    	}
    	// Once the end date passes, the manager is asked to close the offer before the panel swaps
    	// to daily offers.
    	Singleton<SpecialOffersManager>.Instance.checkForOfferEnd();
    	noOffer();
    }

    public void noOffer() {
    	gameObject.SetActive(false);
    	dailyOffers.SetActive(true);
    }
    
    public void clicked() {
        Singleton<IAPManager>.Instance.startPurchase(currentOffer.IAPName);
    }
}
