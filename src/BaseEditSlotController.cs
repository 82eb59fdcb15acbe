/*
 * Renders one slot of the base edit screen. It reads the slot's stored content id from the user's
 * base progress, instantiates a unit or equipment preview under a container, and shows the
 * preview's base capacity and a rarity tint. initialise must run first, because it sets the slot
 * id, kind and movement bounds that every later render reads. While enabled, the slot listens to
 * the selection panel's open and close events and to content-change callbacks, and redraws only
 * when the changed slot id is its own. A click forwards the slot id and kind to the detail
 * navigator.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// controls logic engine for showing what's in a base edit slot
/// </summary>
public class BaseEditSlotController : MonoBehaviour
{
    [SerializeField]
    private Image manageImage;
    [SerializeField]
    private Text basepoints;
    [SerializeField]
    private Sprite equipmentManageSprite;
    [SerializeField]
    private GameObject shine;
    [SerializeField]
    private Image rarityImage;

    [SerializeField]
    private RectTransform contentContainer;
    /// <summary>
    /// Preview instance currently shown under contentContainer. It is null while the slot is empty
    /// or before the first render, and selectionClosed uses that to choose between the empty look
    /// and a recolour.
    /// </summary>
    private GameObject content;

    [SerializeField]
    private GameObject unitSiluette;
    [SerializeField]
    private GameObject equipmentSiluette;

    /// <summary>
    /// Horizontal limits handed to every IBaseMovement in the preview, so its moving children stay
    /// within this slot's range.
    /// </summary>
    private float minX;
    private float maxX;

    private int slotId;
    private bool isEquipment;
    
    /// <summary>
    /// Data behind the current preview, kept so selectionClosed can recolour without a new lookup.
    /// renderContent does not reset it when the slot becomes empty.
    /// </summary>
    private IUnit contentUnit;

    [SerializeField]
    private Color commonShineColor;
    [SerializeField]
    private Color rareShineColor;
    [SerializeField]
    private Color epicShineColor;

    private UnityRarity rarity;

    /// <summary>
    /// click event connected to button of slot
    /// </summary>
    public void clicked()
    {
        BaseDetailNavigator.getInstance().showSlotDetail(slotId, isEquipment);
    }

    /// <summary>
    /// initialises a slot in the base edit mode (called ubiquitously when all the layouts are instantiated)
    /// </summary>
    /// <param name="slotId"></param>
    /// <param name="isEquipment"></param>
    public void initialise(int slotId, bool isEquipment, float minX, float maxX)
    {
        this.slotId = slotId;
        this.isEquipment = isEquipment;
        this.minX = minX;
        this.maxX = maxX;

        // The content is drawn before the slot is announced through baseSlotInitialized, so
        // listeners receive the slot with its preview already attached.
        renderContent();

        if (isEquipment)
        {
            manageImage.sprite = equipmentManageSprite;
        }

        Singleton<GlobalCallbacksManager>.Instance.baseSlotInitialized(new SlotGO(gameObject, slotId, isEquipment));
    }

    /// <summary>
    /// draws the content that is attached to the slot from the dataset
    /// </summary>
    private void renderContent()
    {
        equipmentSiluette.SetActive(false);
        unitSiluette.SetActive(false);

        // The old preview is destroyed and the reference cleared first, so a redraw never stacks
        // two previews, and any early return below leaves content null.
        if (content != null)
        {
            Destroy(content);
        }
        content = null;
        showButton();

        // A content id of 0 marks an empty slot in the base progress.
        int contentId = Singleton<UserProgressManager>.Instance.getBaseProgress().getSlotContent(slotId);
        // empty slot
        if (contentId == 0)
        {
            renderEmpty();
            return;
        }

        try
        {
            if(isEquipment)
            {
                renderEquipment(contentId);
            }
            else
            {
                renderUnit(contentId);
            }
        }
        catch (Exception)
        {
            // If the lookup or instantiation throws, the stored slot content is reset to 0 and the
            // slot is drawn empty, so the same id is not tried again on the next render.
            Singleton<UserProgressManager>.Instance.getBaseProgress().setSlotContent(slotId, 0);
            renderEmpty();
            return;
        }

        if (content != null)
        {
            // The true flag includes inactive children, so movements that start disabled also
            // receive the bounds.
            foreach (IBaseMovement movement in content.GetComponentsInChildren<IBaseMovement>(true))
            {
                movement.setBounds(minX, maxX);
            }
        }
    }

    /// <summary>
    /// renders the preview for an empty slot
    /// </summary>
    private void renderEmpty()
    {
        // An empty slot uses the common tint, and the rarity image itself is hidden on the next
        // line.
        colorShine(UnityRarity.COMMON);

        basepoints.text = "0";
        rarityImage.enabled = false;

        if (isEquipment)
        {
            equipmentSiluette.SetActive(true);
        }
        else
        {
            unitSiluette.SetActive(true);
        }
    }

    /// <summary>
    /// show the button for this slot
    /// </summary>
    private void showButton()
    {
        manageImage.gameObject.SetActive(true);
    }

    /// <summary>
    /// hide the button for this slot
    /// </summary>
    private void hideButton()
    {
        manageImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// renders the preview of a unit
    /// </summary>
    /// <param name="contentId"></param>
    private void renderUnit(int contentId)
    {
        PlayerUnit unit = UnitsSettings.getUnit(contentId);
        contentUnit = unit;

        content = Instantiate(unit.UIPreview);

        RectTransform rt = content.GetComponent<RectTransform>();

        rt.SetParent(contentContainer, false);
        // Rotating 180 degrees about Y mirrors the unit preview horizontally. Scale and vertical
        // offset come from each unit's own settings.
        rt.localEulerAngles = new Vector3(0, 180, 0);
        rt.localScale = new Vector3(unit.PreviewScale, unit.PreviewScale, 0);
        rt.anchoredPosition = new Vector2(0, unit.PreviewYOffset);

        // disable unit preview mask and image
        if (content.GetComponent<Mask>() != null)
        {
            content.GetComponent<Mask>().enabled = false;
            content.GetComponent<Image>().enabled = false;
        }

        basepoints.text = "" + unit.getIUnitBaseCapacity();

        colorShine(unit.getUnitRarity());
    }

    /// <summary>
    /// renders the preview of a equipment
    /// </summary>
    /// <param name="contentId"></param>
    private void renderEquipment(int contentId)
    {
        BaseEquipmentUnit equipment = BaseSettings.getSettings().getEquipmentUnit(contentId);
        contentUnit = equipment;

        content = Instantiate(equipment.getUIPreview());

        RectTransform rt = content.GetComponent<RectTransform>();

        rt.SetParent(contentContainer, false);

        basepoints.text = "" + equipment.getIUnitBaseCapacity();

        colorShine(equipment.getUnitRarity());
    }

    private void colorShine(UnityRarity rarity)
    {
        // Rarities other than these three leave the tint as the previous render set it.
        switch(rarity)
        {
            case UnityRarity.COMMON:
                rarityImage.color = commonShineColor;
                break;
            case UnityRarity.RARE:
                rarityImage.color = rareShineColor;
                break;
            case UnityRarity.EPIC:
                rarityImage.color = epicShineColor;
                break;
        }
    }

    /// <summary>
    /// returns the current content of the slot
    /// </summary>
    /// <returns></returns>
    public IUnit getContent()
    {
        // Reads the stored id on each call instead of the cached contentUnit, so the result
        // follows the progress data as it is now.
        if(Singleton<UserProgressManager>.Instance.getBaseProgress().getSlotContent(slotId) == 0)
        {
            return null;
        }

        if(isEquipment)
        {
            return BaseSettings.getSettings().getEquipmentUnit(Singleton<UserProgressManager>.Instance.getBaseProgress().getSlotContent(slotId));
        }
        else
        {
            return UnitsSettings.getUnit(Singleton<UserProgressManager>.Instance.getBaseProgress().getSlotContent(slotId));
        }
    }

    /// <summary>
    /// selects another slot implicitly; hides your slot
    /// </summary>
    /// <param name="slotId"></param>
    private void selectionOpened(int slotId)
    {
        // While one slot is being chosen, every other slot hides its shine and button, and the
        // chosen slot shows 0 base points instead. All slots hide the rarity image and both
        // silhouettes.
        if(slotId != this.slotId)
        {
            shine.SetActive(false);
            hideButton();
        }
        else
        {
            basepoints.text = "0";
        }

        rarityImage.enabled = false;

        equipmentSiluette.SetActive(false);
        unitSiluette.SetActive(false);
    }

    private void selectionClosed()
    {
        // Restores what selectionOpened hid. A slot without a preview gets the empty look back,
        // which also brings back its silhouette.
        shine.SetActive(true);
        rarityImage.enabled = true;
        showButton();

        if (content == null)
        {
            renderEmpty();
        }
        else
        {
            colorShine(contentUnit.getUnitRarity());
        }
    }

    private void baseSlotContentChanged(int slotId, int contentId)
    {
        // The callback reaches every slot, so each controller ignores ids other than its own.
        if(slotId != this.slotId)
        {
            return;
        }

        renderContent();
    }

    private void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps inactive or destroyed slots out of
        // the static and global events.
        BaseSlotContentSelectionController.slotSelectionOpened += selectionOpened;
        BaseSlotContentSelectionController.slotSelectionClosed += selectionClosed;

        Singleton<GlobalCallbacksManager>.Instance.onBaseSlotContentChanged += baseSlotContentChanged;
    }

    private void OnDisable()
    {
        BaseSlotContentSelectionController.slotSelectionOpened -= selectionOpened;
        BaseSlotContentSelectionController.slotSelectionClosed -= selectionClosed;

        Singleton<GlobalCallbacksManager>.Instance.onBaseSlotContentChanged -= baseSlotContentChanged;
    }
}
