using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// controller for the unit/equipment selection in the edit mode; renders a bottom panel with either units or equipment to choose from
/// </summary>
public class BaseSlotContentSelectionController : MonoBehaviour
{
    /// <summary>
    /// slots send in a event that thei selection has been opened using int of id
    /// </summary>
    public static Action<int> slotSelectionOpened;
    /// <summary>
    /// slots have to react to their siluette to be shown
    /// </summary>
    public static Action slotSelectionClosed;

    [SerializeField]
    private BaseSlotContentCardController cardTemplate;
    [SerializeField]
    private BaseSlotContentDetailController detail;

    [SerializeField]
    private Animator bottomPanelAnimator;

    /// <summary>
    /// Rebuilt on every show and destroyed on hide.
    /// </summary>
    private List<GameObject> cards;

    private int slotId;
    /// <summary>
    /// Slot content before selection opened, put back on hide if nothing was chosen.
    /// </summary>
    private int originalContent;
    private bool changedContent;

    private void Awake()
    {
        // hide the card template
        cardTemplate.gameObject.SetActive(false);
    }

    /// <summary>
    /// opens the detail panel and instantiates the cards
    /// </summary>
    /// <param name="slotId"></param>
    /// <param name="equipment"></param>
    public void show(int slotId, bool equipment)
    {
        gameObject.SetActive(true);
        changedContent = false;

        originalContent = Singleton<UserProgressManager>.Instance.getBaseProgress().getSlotContent(slotId);

        // The slot is cleared while choosing, so its own cost is not counted as deployed and any
        // content that fits in its place can be picked.
        Singleton<UserProgressManager>.Instance.getBaseProgress().setSlotContent(slotId, null);

        this.slotId = slotId;

        // Fired without a null check, so at least one subscriber must exist when show runs.
        slotSelectionOpened(slotId);

        cards = new List<GameObject>();

        if (equipment)
        {
            generateEquipmentCards();
        }
        else
        {
            generateUnitCards();
        }

        // The card strip is moved out to x 2000, presumably for the panel animation to bring it
        // in.
        cardTemplate.transform.parent.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(2000, 0);
        bottomPanelAnimator.SetBool("in", false);
    }

    /// <summary>
    /// fetches the unit settings and instantiates cards for all the units
    /// </summary>
    private void generateUnitCards()
    {
        Unit[] units = new Unit[UnitsSettings.getSettings().getUnits().Count];

        UnitsSettings.getSettings().getUnits().CopyTo(units);
        // Cards are ordered by ascending base capacity; equal capacities keep no guaranteed order.
        Array.Sort(units, delegate (Unit x, Unit y) {
            if (x.unit.getIUnitBaseCapacity() > y.unit.getIUnitBaseCapacity())
            {
                return 1;
            }
            else if (x.unit.getIUnitBaseCapacity() < y.unit.getIUnitBaseCapacity())
            {
                return -1;
            }

            return 0;
        });

        foreach (Unit unit in units)
        {
            // Units without MPAI and units at level 0, meaning not owned, get no card.
            if(!unit.unit.hasMPAI())
            {
                continue;
            }

            if(Singleton<UserProgressManager>.Instance.getUnitLevel(unit.unit.UnitId) == 0)
            {
                continue;
            }

            BaseSlotContentCardController card = Instantiate(cardTemplate.gameObject, cardTemplate.transform.parent).GetComponent<BaseSlotContentCardController>();
            // Affordability is fixed at creation and not rechecked while the panel stays open.
            card.initialise(unit.unit, canAccomodateUnit(unit.unit), () => { showCardDetail(unit.unit); });
            Singleton<GlobalCallbacksManager>.Instance.showBaseUnitCard(unit.unit, card.gameObject);

            cards.Add(card.gameObject);
        }
    }

    /// <summary>
    /// fetches the equipment settings and instantiates cards for all the equipments
    /// </summary>
    private void generateEquipmentCards()
    {
        BaseEquipmentUnit[] equipments = new BaseEquipmentUnit[BaseSettings.getSettings().getEquipmentUnits().Count];

        BaseSettings.getSettings().getEquipmentUnits().CopyTo(equipments);
        Array.Sort(equipments, delegate (BaseEquipmentUnit x, BaseEquipmentUnit y) {
            if (x.getIUnitBaseCapacity() > y.getIUnitBaseCapacity())
            {
                return 1;
            }
            else if (x.getIUnitBaseCapacity() < y.getIUnitBaseCapacity())
            {
                return -1;
            }

            return 0;
        });

        foreach (BaseEquipmentUnit equipment in equipments)
        {
            if (Singleton<UserProgressManager>.Instance.getUnitLevel(equipment.EquipmentID) == 0)
            {
                continue;
            }

            BaseSlotContentCardController card = Instantiate(cardTemplate.gameObject, cardTemplate.transform.parent).GetComponent<BaseSlotContentCardController>();
            card.initialise(equipment, canAccomodateUnit(equipment), () => { showCardDetail(equipment); });
            Singleton<GlobalCallbacksManager>.Instance.showBaseEquipmentCard(equipment, card.gameObject);

            cards.Add(card.gameObject);
        }
    }

    /// <summary>
    /// check if there is enoough basepoint left for this unit
    /// </summary>
    /// <param name="unit"></param>
    /// <returns></returns>
    private bool canAccomodateUnit(IUnit unit)
    {
        return Singleton<UserProgressManager>.Instance.getBaseProgress().getCurrentBaseLayout().getCapacity() - BaseDetailNavigator.instance.getBasePointsDeployed()
            >= unit.getIUnitBaseCapacity();
    }

    /// <summary>
    /// opens detail for the chosen slot
    /// </summary>
    private void showCardDetail(IUnit content)
    {
        detail.hide();
        detail.show(content, deployContent);
    }

    /// <summary>
    /// places the content from the detail into the slot
    /// </summary>
    /// <param name="content"></param>
    private void deployContent(IUnit content)
    {
        Singleton<UserProgressManager>.Instance.getBaseProgress().setSlotContent(slotId, content);

        if (content.getBaseDeployAudio() != null)
        {
            Singleton<mSfxManager>.Instance.startClip(content.getBaseDeployAudio(), 0.25f);
        }

        detail.hide();
        changedContent = true;

        hide();
    }

    /// <summary>
    /// sets the slot to empty
    /// </summary>
    public void setEmpty()
    {
        changedContent = true;

        hide();
    }

    /// <summary>
    /// hides detail or entire selection
    /// </summary>
    public void hide()
    {
        if (!detail.isHidden())
        {
            detail.hide();
            return;
        }

        if (!changedContent)
        {
            Singleton<UserProgressManager>.Instance.getBaseProgress().setSlotContent(slotId, originalContent);
        }

        foreach (GameObject card in cards)
        {
            Destroy(card);
        }

        slotSelectionClosed();

        bottomPanelAnimator.SetBool("in", true);
        gameObject.SetActive(false);
    }
}
