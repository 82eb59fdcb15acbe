/*
 * Runs the shop's daily offers, a panel of four unit cards that renews every 24 hours. Start hides
 * the panel until tutorial stage 3, then loads the offers and starts a countdown coroutine that
 * reloads them when the current cycle ends. Two persisted values hold the cycle counter and the
 * cycle start time, stored as a UTC file-time string. Four PlayerPrefsPlus flags, one per card,
 * lock a card while set, and every new cycle clears all four. The cycle number sets both the price
 * scale and the values handed to the random unit picker.
 */
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShopDailyOffersModuleContainerController : ShopModuleContainerController {

	[SerializeField] private Text refreshTime;

	[SerializeField] private int currentCycle;
	[SerializeField] private DailyOfferCardController card1;
	[SerializeField] private DailyOfferCardController card2;
	[SerializeField] private DailyOfferCardController card3;
	[SerializeField] private DailyOfferCardController card4;

	private PersistedValue cycle = new PersistedValue(PersistedKey.DAILY_OFFER_ROTATION, 1);
	private PersistedProString cycleStarted = new PersistedProString("dpfestarted");

	private void Start() {
		if (!shouldShowOffers()) {
			gameObject.SetActive(false);
			return;
		}
		loadOffers();
		StartCoroutine(timingRoutine());
	}

    private void loadOffers() {
    	// Catches up on every whole day missed. For example, with the start at T and now at T+50h,
    	// the first pass sees -26h and advances to T+24h. The second pass sees -2h and advances to
    	// T+48h. The loop then stops at +22h.
    	while (getTimeToNextCycle().TotalSeconds < 1) {
    		incrementTimeCycle();
    	}
    	currentCycle = cycle.getValue();
    	// Price scale is the cycle halved and clamped to 1..10. Cycle 1 gives 0, which becomes 1;
    	// cycle 7 gives 3; cycle 30 gives 15, which becomes 10. At cycle 7, card1 gets 30 and 150.
    	int cost = currentCycle/2;
    	if (cost == 0) {
    		cost = 1;
    	}
    	if (cost > 10) {
    		cost = 10;
    	}
    	if (!PlayerPrefsPlus.GetBool("crd457sld1")) {
    		// Each card passes the cycle times its own factor (1, 51, 5, 3) and its own rarity to
    		// the picker.
    		card1.show(UnitsSettings.getRandomIUnitWithRarirty(UnityRarity.COMMON, currentCycle), cost * 10, cost * 50, false, 1);
    	} else {
    		card1.lockCard();
    	}
    	if (!PlayerPrefsPlus.GetBool("crd457sld2")) {
    		card2.show(UnitsSettings.getRandomIUnitWithRarirty(UnityRarity.COMMON, currentCycle*51), cost * 20, cost * 100, false, 2);
    	} else {
    		card2.lockCard();
    	}
    	if (!PlayerPrefsPlus.GetBool("crd457sld3")) {
    		card3.show(UnitsSettings.getRandomIUnitWithRarirty(UnityRarity.RARE, currentCycle*5), cost * 5, cost * 100, false, 3);
    	} else {
    		card3.lockCard();
    	}
    	if (!PlayerPrefsPlus.GetBool("crd457sld4")) {
    		card4.show(UnitsSettings.getRandomIUnitWithRarirty(UnityRarity.EPIC, currentCycle*3), cost, cost * 200, false, 4);
    	} else {
    		card4.lockCard();
    	}
    }

    private TimeSpan getTimeToNextCycle() {
    	// With no stored start, a fresh 24-hour window begins now.
    	if (cycleStarted.getValue() == null) {
    		resetTimeCycle();
    	}
    	// Start plus 24h minus secure now; this is negative once the cycle is overdue.
    	return DateTime.FromFileTimeUtc(Convert.ToInt64(cycleStarted.getValue())) + new TimeSpan(24, 0, 0) - Singleton<TimeManager>.Instance.GetSecureDate();
    }

    private void incrementTimeCycle() {
    	cycle.setValue(cycle.getValue() + 1);
    	// Advances the start by exactly 24h rather than to now, so cycle boundaries stay on the
    	// original start time.
    	cycleStarted.setValue(string.Empty + (DateTime.FromFileTimeUtc(Convert.ToInt64(cycleStarted.getValue())) + new TimeSpan(24, 0, 0)).ToFileTimeUtc());
    	PlayerPrefsPlus.SetBool("crd457sld1", false);
    	PlayerPrefsPlus.SetBool("crd457sld2", false);
    	PlayerPrefsPlus.SetBool("crd457sld3", false);
    	PlayerPrefsPlus.SetBool("crd457sld4", false);
    }

    private void resetTimeCycle() {
    	cycleStarted.setValue(string.Empty + Singleton<TimeManager>.Instance.GetSecureDate().ToFileTimeUtc());
    }

    private bool shouldShowOffers() {
    	if (Singleton<UserProgressManager>.Instance.TutorialStage < 3) {
    		return false;
    	}
		return true;
	}

	private IEnumerator timingRoutine() {
		while (true) {
			TimeSpan span = getTimeToNextCycle();
			// Below one second, loadOffers advances the cycle, and the span is recomputed for
			// display.
			if (span.TotalSeconds < 1) {
				loadOffers();
				span = getTimeToNextCycle();
			}
	    	// Hours is the hours component. With an hour or more left, the text shows h/m and
	    	// waits 31 seconds in total. Under an hour it shows m/s each second.
	    	if (span.Hours > 0) {
	    		refreshTime.text = "new offers in: " + span.Hours + "h " + span.Minutes + "m";
	    		yield return new WaitForSecondsRealtime(30);
	    	} else {
	    		refreshTime.text = "new offers in: " + span.Minutes + "m " + span.Seconds + "s";
	    	}
	    	yield return new WaitForSecondsRealtime(1);
    	}
    }
}
