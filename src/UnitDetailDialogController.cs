/*
 * Detail dialog for one unit. showUnitDetail sets rarity, rebuilds stat cards for the current
 * level and fills in name, description and icon. It also sets the level text, card progress,
 * upgrade button and DNA price, and toggles the showroom button, then reports the dialog to
 * GlobalCallbacksManager for the tutorial. upgradePressed spends cards and DNA, raises the level
 * and redraws the dialog. It then plays the upgrade effect on the new stat cards and reports the
 * upgrade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UnitDetailDialogController : MonoBehaviour {

	[SerializeField] private Text unitName;
	[SerializeField] private Text description;
	[SerializeField] private Image unitIcon;
	[SerializeField] private Text unitLevel;
	[SerializeField] private Text cardAmount;
	[SerializeField] private Image cardAmountFill;
	[SerializeField] private UnitDetailStatCardController statTemplate;
	[SerializeField] private Animator cardCountAnimator;
	[SerializeField] private Button upgradeButton;
	[SerializeField] private Button showroomButton;
	[SerializeField] private Text upgradePriceText;
	[SerializeField] private RarityIndicator rarity;
	[SerializeField] private UnityEngine.UI.LayoutGroup detailLayout;
	[SerializeField] private Animator[] upgradableAnimators;
	IUnit unit;
	/// <summary>
	/// Holds the cards returned by statTemplate.initialise; each redraw destroys them and starts a
	/// new list.
	/// </summary>
	private List<UnitDetailStatCardController> stats = new List<UnitDetailStatCardController>();
	[SerializeField] private TutorialElement tutorialElement;
	[SerializeField] private TutorialElement closeButtonTutEl;

    public void upgradePressed() {
    	// Only DNA is checked here; the card requirement is enforced by the button being
    	// interactable only when the card bar is full.
    	int dnaNeeded = Singleton<UserProgressManager>.Instance.getDnaNeededToUpgrade(unit);
    	if (Singleton<CurrencyManager>.Instance.GetCurrentDNA() >= dnaNeeded) {
	    	Singleton<UserProgressManager>.Instance.spendUnitCards(unit.getIUnitId(), Singleton<UserProgressManager>.Instance.getCardNeededToUpgrade(unit));
	    	Singleton<CurrencyManager>.Instance.SpendDNA(dnaNeeded);
	    	int newLevel = Singleton<UserProgressManager>.Instance.upgradeUnit(unit.getIUnitId());
	    	// The redraw comes before upgradeEffect so the effect runs on stat cards built for the
	    	// new level.
	    	showUnitDetail(unit);
	    	upgradeEffect();
	    	Singleton<GlobalCallbacksManager>.Instance.unitUpgradedShop(unit.getIUnitId(), dnaNeeded, newLevel);
	    } else {
	    	// When DNA is short, the dialog closes and the not-enough dialog opens in DNA mode.
	    	hideDetail();
	    	ShopNavigator.instance.showNotEnoughtCoinsDialog(false);
	    }
    }

    public void showUnitDetail(IUnit unit) {
    	this.unit = unit;
    	gameObject.SetActive(true);
    	rarity.setRarity(unit.getUnitRarity());
    	foreach (UnitDetailStatCardController stat in stats) {
    		Destroy(stat.gameObject);
    	}
    	stats = new List<UnitDetailStatCardController>();
    	// Stats are taken at the unit's current level; level 0 passes 0.
    	foreach (UnitStat stat in unit.getUnitStats(Singleton<UserProgressManager>.Instance.getUnitLevel(unit.getIUnitId()))) {
    		stats.Add(statTemplate.initialise(stat));
    	}
    	unitName.text = unit.getIUnitName();
    	// Turns "<br>" into newlines; a null description passes through unchanged.
    	description.text = (unit.getIUnitDescription() != null ? unit.getIUnitDescription().Replace("<br>", "\n"): unit.getIUnitDescription());
    	unitIcon.sprite = unit.getIUnitIcon();
    	if (Singleton<UserProgressManager>.Instance.getUnitLevel(unit.getIUnitId()) > 0) {
    		unitLevel.text = "level " + Singleton<UserProgressManager>.Instance.getUnitLevel(unit.getIUnitId());
    	} else {
    		unitLevel.text = "not found";
    	}

    	// Example: 4 of 5 cards gives a 0.8 bar and a disabled button. 5 of 5 enables the button
    	// and flags the stat cards.
    	if (Singleton<UserProgressManager>.Instance.getUnitLevel(unit.getIUnitId()) < 9) {
    		upgradeButton.gameObject.SetActive(true);
    		upgradePriceText.text = string.Empty + Singleton<UserProgressManager>.Instance.getDnaNeededToUpgrade(unit);
    		cardAmount.text = Singleton<UserProgressManager>.Instance.getUnitCards(unit.getIUnitId()) + "/" + Singleton<UserProgressManager>.Instance.getCardNeededToUpgrade(unit);
    		float fillAmount = (float)Singleton<UserProgressManager>.Instance.getUnitCards(unit.getIUnitId()) / (float)Singleton<UserProgressManager>.Instance.getCardNeededToUpgrade(unit);
    		if (fillAmount >= 1f) {
    			setUpgradable();
    			fillAmount = 1f;
    		} else {
    			setNotUpgradable();
    		}
    		cardAmountFill.transform.localScale = new Vector3(fillAmount, 1f, 1f);
    	} else {
    		setNotUpgradable();
    		cardAmount.text = "max level";
    		upgradeButton.gameObject.SetActive(false);
    	}

    	// No showroom for ids above 200 or for units the player has not found.
    	if (unit.getIUnitId() > 200 || Singleton<UserProgressManager>.Instance.getUnitLevel(unit.getIUnitId()) == 0) {
    		showroomButton.gameObject.SetActive(false);
    	} else {
    		showroomButton.gameObject.SetActive(true);
    	}

    	StartCoroutine(resetLayout());
    	Singleton<GlobalCallbacksManager>.Instance.unitDetailShown(true, unit, tutorialElement, closeButtonTutEl);
    }

    /// <summary>
    /// Turns the layout group off for a frame and back on, so it lays out the newly created stat
    /// cards again.
    /// </summary>
    private IEnumerator resetLayout() {
		yield return null;
		detailLayout.enabled = false;
		yield return null;
		detailLayout.enabled = true;
    }

    private void upgradeEffect() {
    	Singleton<mSfxManager>.Instance.playClip(mSfxClip.UPGRADE2, .7f);
    	foreach (UnitDetailStatCardController statCard in stats) {
    		statCard.upgradeEffect();
    	}
    	foreach (Animator animator in upgradableAnimators) {
    		animator.SetTrigger("upgrade");
    	}
    	// The toast is skipped while another message is showing; ids below 200 get the clone
    	// wording.
    	if (!ToastMessageManager.isShowingMessage()) {
	    	if (unit.getIUnitId() < 200) {
		    	ToastMessageManager.showMessage("clone upgraded!");
		    } else {
		    	ToastMessageManager.showMessage("base equipment upgraded!");
		    } 
		}
    }

    /// <summary>
    /// Also flags each stat card. setNotUpgradable leaves stat cards alone, since a redraw always
    /// creates them anew.
    /// </summary>
    private void setUpgradable() {
        upgradeButton.interactable = true;
    	cardCountAnimator.SetBool("upgradable", true);
    	foreach (UnitDetailStatCardController statCard in stats) {
    		statCard.setUpgradable();
    	}
    }

    private void setNotUpgradable() {
        upgradeButton.interactable = false;
    	cardCountAnimator.SetBool("upgradable", false);
    }

    public void hideDetail() {
    	// Reports a closed dialog with a null unit before hiding.
    	Singleton<GlobalCallbacksManager>.Instance.unitDetailShown(false, null, tutorialElement, closeButtonTutEl);
    	gameObject.SetActive(false);
    }

    public void showInShowroom() {
    	ShopNavigator.instance.showUnitShowroom(unit.getIUnitId());
    }

    public void testAddCard() {
    }
}
