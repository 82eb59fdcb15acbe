/*
 * Builds the unit selection cards and sends the chosen unit to the other player. initialize clones
 * a template card, in sorted order, for each unit whose level is above 0, and each card reports
 * back through unitSelected. The first selection reveals the clone button. selectionConfirmed
 * animates the panel out, shows the waiting state, hides the auto-buy timer and sends the unit id
 * with the host flag. AutoSelect runs the same confirmation but falls back to unit id 1 when
 * nothing was chosen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class mUnitSelectionManager : MonoBehaviour
{
    //------------------------------- INSTANCE -----------------------
    public static mUnitSelectionManager instance;

    //------------------------------- FIELDS -----------------------
    [SerializeField]
    private GameObject cloneButton, unitCard;
    [SerializeField]
    private Text headerText;
    private int selectedUnit;
    private Boolean readyToClone;

    //------------------------------- METHODS -----------------------

    private void Awake()
    {
        instance = this;
    }

    public void initialize()
    {
        this.readyToClone = false;
        createUnitCards();
    }

    private void createUnitCards()
    {
        // A copy is sorted so the settings list keeps its own order, and Array.Sort requires Unit
        // to be comparable.
        Unit[] unitsToSort = new Unit[UnitsSettings.getSettings().getUnits().Count];
        UnitsSettings.getSettings().getUnits().CopyTo(unitsToSort);
        Array.Sort(unitsToSort);

        foreach (Unit unit in unitsToSort)
        {

            // Units at level 0 get no card.
            if (UserProgressManager.Instance.getUnitLevel(unit.unit.UnitId) == 0)
            {
                continue;
            }

            GameObject card = Instantiate(unitCard, unitCard.transform.parent);

            card.GetComponent<UnitCardController>().setup(unit.unit, unitSelected);
        }

        // After cloning, the template itself is hidden, and the container's anchored x is set to
        // 5000 with y kept.
        unitCard.SetActive(false);
        unitCard.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(5000, unitCard.transform.parent.GetComponent<RectTransform>().anchoredPosition.y);
    }

    public void AutoSelect()
    {
        // Any id below 1 counts as no selection.
        if (this.selectedUnit < 1)
        {
            this.selectedUnit = 1;
        }
        selectionConfirmed();
    }

    public void unitSelected(PlayerUnit unit)
    {
        this.selectedUnit = unit.UnitId;
        headerText.text = unit.UnitName;
        if (!readyToClone)
        {
            setReadyToClone(true);
        }
    }

    private void setReadyToClone(Boolean ready)
    {
        this.readyToClone = ready;

        if (ready)
        {
            cloneButton.SetActive(true);
        }
    }

    public void selectionConfirmed()
    {
        GetComponent<Animator>().SetTrigger("out");
        mUiManager.mInstance.showWaitingForOtherPlayerSelection();
        AutoBuyTimer.Instance.HideTimer();
        
        MultiplayerGameController.GetInstance().connectionHandler.sendRunnableMessage(new RunnableMessageUnitSelected(selectedUnit, ConnectionController.getInstance().isHost()), true);
    }
}
