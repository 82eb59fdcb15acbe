/*
 * One unit card in the shop list. initialise shows the name and icon and sets the rarity frame
 * when one is assigned, then notifies GlobalCallbacksManager with the buy-button tutorial element.
 * Unlocked cards also show level and card progress, with an "upgradable" animator state once
 * enough cards are held. Locked cards only mark unreleased units as upcoming. The card re-runs
 * initialise on every enable so its figures stay current. clicked opens the unit detail dialog or
 * shows a toast.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopUnitCardController : MonoBehaviour {

	[SerializeField] private Text nameText;
	[SerializeField] private Image image;
	[SerializeField] private Text upgradeProgress;
	[SerializeField] private GameObject upgradeFill;
	[SerializeField] private Animator cardCountAnimator;
	[SerializeField] private Text levelText;
	[SerializeField] private bool locked;
	[SerializeField] private Sprite[] raritySprites;
	[SerializeField] private Image cardImage;
	[SerializeField] private TutorialElement buyButtonTutorialElement;

	private IUnit unit;

    public void initialise(IUnit unit) {
    	gameObject.SetActive(true);
    	nameText.text = unit.getIUnitName();
    	image.sprite = unit.getIUnitIcon();
    	this.unit = unit;
    	if (!locked) {
	    	// Levels below 9 show progress; level 9 shows "max level" with a full bar.
	    	if (Singleton<UserProgressManager>.Instance.getUnitLevel(unit.getIUnitId()) < 9) {
		    	// The denominator comes from UNIT_LEVEL_CARDS, indexed first by rarity and then by
		    	// the current level.
		    	upgradeProgress.text = Singleton<UserProgressManager>.Instance.getUnitCards(unit.getIUnitId()) + "/" + CloneProgressManager.UNIT_LEVEL_CARDS[(int)unit.getUnitRarity()].getValue()[Singleton<UserProgressManager>.Instance.getUnitLevel(unit.getIUnitId())];
		    	// Example: 6 cards of 10 needed scales the bar to 0.6. 12 of 10 marks the card
		    	// upgradable and clamps the bar to 1.
		    	float fillAmount = (float)Singleton<UserProgressManager>.Instance.getUnitCards(unit.getIUnitId()) / (float)Singleton<UserProgressManager>.Instance.getCardNeededToUpgrade(unit);
		    	if (fillAmount >= 1f) {
		    		setUpgradable();
		    		fillAmount = 1f;
		    	} else {
		    		setNotUpgradable();
		    	}
		    	upgradeFill.transform.localScale = new Vector3(fillAmount, 1f, 1f);
		    } else {
		    	upgradeProgress.text = "max level";
		    	setNotUpgradable();
		    	upgradeFill.transform.localScale = new Vector3(1f, 1f, 1f);
		    }
    		levelText.text = "level " + Singleton<UserProgressManager>.Instance.getUnitLevel(unit.getIUnitId());
    	} else {
    		if (!unit.getIUnitReleased()) {
    			upgradeProgress.text = "upcoming";
    		}
    	}
    	// The rarity frame is optional; when present, the rarity's enum value indexes
    	// raritySprites.
    	if (cardImage != null) {
    		cardImage.sprite = raritySprites[(int)unit.getUnitRarity()];
    	}
    	Singleton<GlobalCallbacksManager>.Instance.unitShownInShop(unit, buyButtonTutorialElement);
    }

    private void OnEnable() {
    	// unit is null until the first initialise, so the first enable does nothing.
    	if (unit != null) {
    		initialise(unit);
    	}
    }

    private void setUpgradable() {
    	cardCountAnimator.SetBool("upgradable", true);
    }

    private void setNotUpgradable() {
    	cardCountAnimator.SetBool("upgradable", false);
    }

    public void clicked() {
    	// An unreleased unit takes precedence over the locked check.
    	if (!unit.getIUnitReleased()) {
    		ToastMessageManager.showMessage("unit coming soon!");
    	} else if (!locked) {
    		ShopNavigator.instance.showUnitDetail(unit);
    	} else {
    		ToastMessageManager.showMessage("unit not discovered!");
    	}
    }
}
