/*
 * Builds the unit selection screen, but only if the preview has been shown by the time Start runs.
 * It clones a template card for each unlocked unit allowed on the current level, and the first
 * selection reveals the clone button. Confirming plays the out animation and passes the selected
 * unit id to the main game controller.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UnitSelectionController : MonoBehaviour
{
    [SerializeField] private GameObject cloneButton;
    [SerializeField] private GameObject unitCard;
    [SerializeField] private Text headerText;

    private int selectedUnit;

    private bool readyToClone;

	void Start ()
	{
        if (MainGameController.instance.previewShown)
        {
            initialization();
        }
	}

    private void initialization()
    {
        readyToClone = false;
        createUnitCards();
    }

    private void createUnitCards()
    {
        Unit[] units = new Unit[UnitsSettings.getSettings().getUnits().Count];
        UnitsSettings.getSettings().getUnits().CopyTo(units);

        // Array.Sort uses the Unit type's own comparison, so the card order follows that ordering.
        Array.Sort(units);

        for (int no = 0; no < units.Length; no++)
        {
            Unit unit = units[no];
            // Units below level 1, and flying units on a level without overflight, get no card.
            if (Singleton<UserProgressManager>.Instance.getUnitLevel(unit.unit.UnitId) < 1 || !isUnitAvailable(units[no].unit))
            {
                continue;
            }
            GameObject tmp = Instantiate(unitCard, unitCard.transform.parent);
            tmp.GetComponent<UnitCardController>().setup(unit.unit, unitSelected);
        }
        // The template serves only as the source for the clones and is hidden afterwards; the
        // container's anchored x is then set to 5000 while its y is kept.
        unitCard.SetActive(false);
        unitCard.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(5000, unitCard.transform.parent.GetComponent<RectTransform>().anchoredPosition.y);
        Singleton<GlobalCallbacksManager>.Instance.unitSelectionShown();
    }

    private bool isUnitAvailable(PlayerUnit unit)
    {
        LevelSettings lvl = LevelsSettings.getCurrentLevelSettings();
        // With no current level settings, every unit counts as available.
        if (unit.OverflightUnit && lvl != null)
        {
            if (!lvl.OverflightAvailable)
                return false;
        }
        return true;
    }

    public void unitSelected(PlayerUnit unit)
    {
        this.selectedUnit = unit.UnitId;
        this.headerText.text = unit.UnitName;
        // Only the first selection reveals the clone button; later selections just update the id
        // and the header.
        if (!readyToClone)
        {
            setReadyToClone(true);
        }
    }

    private void setReadyToClone(bool ready)
    {
        this.readyToClone = ready;
        if (ready)
        {
            cloneButton.SetActive(true);
            Singleton<GlobalCallbacksManager>.Instance.unitSelected(cloneButton.gameObject);
        }
    }

    public void selectionConfirmed()
    {
        GetComponent<Animator>().SetTrigger("out");
        MainGameController.instance.OnUnitSelected(selectedUnit, true);
    }

    public void buyMoreClones()
    {
        MainGameController.instance.buyMoreClones();
    }
}
