/*
 * Builds the shop grid of every clone (clonesOrEquipment true) or every base equipment unit. One
 * card is cloned from the bought template for each owned unit (level above 0), and from the
 * not-bought template otherwise. The count text shows owned/total. Awake subscribes to
 * GlobalCallbacksManager's card-gained and unit-upgraded events, and each event recounts and
 * rebuilds every card. OnDestroy removes the handlers so the singleton stops calling into a
 * destroyed object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopUnitsModuleController : ShopModuleController {

	[SerializeField] private bool clonesOrEquipment;
	[SerializeField] private Text count;
	[SerializeField] private ShopUnitCardController boughtUnitCardTemplate;
	[SerializeField] private ShopUnitCardController notBoughtUnitCardTemplate;

	private List<ShopUnitCardController> allCloneCards;

	protected override void Awake() {
		base.Awake();
		Singleton<GlobalCallbacksManager>.Instance.onUnitCardGained += cardsChange;
		Singleton<GlobalCallbacksManager>.Instance.onUnitUpgraded += cardsUpgraded;
		// The templates stay hidden as sources; clones go under the same parent and are activated
		// by their own initialise.
		boughtUnitCardTemplate.gameObject.SetActive(false);
		notBoughtUnitCardTemplate.gameObject.SetActive(false);
		setCount();
		displayAllCards();
	}

	private void displayAllCards() {
		List<IUnit> allIUnits = new List<IUnit>();
		if (clonesOrEquipment) {
			foreach (Unit unit in UnitsSettings.getSettings().getUnits()) {
				allIUnits.Add(unit.unit);
			}
		} else {
			foreach (BaseEquipmentUnit eUnit in BaseSettings.getSettings().getEquipmentUnits()) {
				allIUnits.Add(eUnit);
			}
		}
		renderCards(allIUnits);
	}

	/// <summary>
	/// Receives every unit from displayAllCards, not only owned ones. Previous cards are destroyed
	/// before rebuilding so they are not duplicated.
	/// </summary>
	private void renderCards(List<IUnit> ownedUnits) {
		if (allCloneCards != null) {
			foreach (ShopUnitCardController cloneCard in allCloneCards) {
				Destroy(cloneCard.gameObject);
			}
		}
		allCloneCards = new List<ShopUnitCardController>();

		foreach (IUnit iUnit in ownedUnits) {
			ShopUnitCardController cloneCard;
			// Any level above 0 counts as owned, the same test setCount uses.
			if (Singleton<UserProgressManager>.Instance.getUnitLevel(iUnit.getIUnitId()) > 0) {
				cloneCard = Instantiate(boughtUnitCardTemplate, boughtUnitCardTemplate.transform.parent);
			} else {
				cloneCard = Instantiate(notBoughtUnitCardTemplate, notBoughtUnitCardTemplate.transform.parent);
			}
			cloneCard.initialise(iUnit);
			allCloneCards.Add(cloneCard);
		}
	}

    private IEnumerator resetLayout() {
		yield return null;
		yield return null;
    }

	private void setCount() {
		int owned = 0;
		if (clonesOrEquipment) {
			foreach (Unit unit in UnitsSettings.getSettings().getUnits()) {
				if (Singleton<UserProgressManager>.Instance.getUnitLevel(unit.unit.getIUnitId()) > 0) {
					owned++;
				}
			}
		} else {
			foreach (BaseEquipmentUnit eUnit in BaseSettings.getSettings().getEquipmentUnits()) {
				if (Singleton<UserProgressManager>.Instance.getUnitLevel(eUnit.getIUnitId()) > 0) {
					owned++;
				}
			}
		}
		
		if (clonesOrEquipment) {
			// Example: 3 owned of 12 clones gives "3/12".
			count.text = owned + "/" + UnitsSettings.getSettings().getUnits().Count;
		} else {
			count.text = owned + "/" + BaseSettings.getSettings().getEquipmentUnits().Count;
		}
	}

	private void OnEnable() {
		StartCoroutine(resetLayout());
	}

	/// <summary>
	/// Arguments are ignored; any upgrade triggers a full recount and rebuild.
	/// </summary>
	private void cardsUpgraded(int obj) {
		setCount();
		displayAllCards();
	}

	private void cardsChange(int arg1, int arg2) {
		setCount();
		displayAllCards();
	}

	private void OnDestroy() {
		Singleton<GlobalCallbacksManager>.Instance.onUnitCardGained -= cardsChange;
		Singleton<GlobalCallbacksManager>.Instance.onUnitUpgraded -= cardsUpgraded;
	}
}
