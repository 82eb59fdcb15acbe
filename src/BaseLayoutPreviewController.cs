using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// preview controller for the base named BaseController does not contain any logic; its more like a BaseCanvasController and only serves for the edit mode
/// </summary>
public class BaseLayoutPreviewController : MonoBehaviour
{
    [SerializeField]
    private SlotIndicatorController[] slotIndicators;

    [SerializeField]
    private GameObject slotEditPrefab;

    private List<BaseEditSlotController> slots;

    /// <summary>
    /// if opening edit mode, initialises all slot indicators as edit slots
    /// </summary>
    public void initialiseEditing()
    {
        slots = new List<BaseEditSlotController>();

        foreach (SlotIndicatorController slot in slotIndicators)
        {
            slots.Add(slot.initialiseEditing(slotEditPrefab));
        }
    }

    public List<BaseEditSlotController> getSlots()
    {
        return slots;
    }
}
