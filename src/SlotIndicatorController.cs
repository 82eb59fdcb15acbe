/*
 * A placeholder that swaps itself for an editable slot. initialiseEditing spawns the editing
 * prefab under the same parent at the same anchored position, passes on the slot id, slot type and
 * x range, and then destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlotIndicatorController : MonoBehaviour
{
    /*---------------------- OWN VARIABLES ------------------------*/

    [SerializeField]
    private int slotID;
    [SerializeField]
    private bool equipmentSlot;

    [SerializeField]
    private float minX;
    [SerializeField]
    private float maxX;

    /*---------------------- OWN CODE -----------------------------*/

    public BaseEditSlotController initialiseEditing(GameObject editingPrefab)
    {
        GameObject spawnedSlot = Instantiate(editingPrefab, transform.parent);
        spawnedSlot.GetComponent<RectTransform>().anchoredPosition = GetComponent<RectTransform>().anchoredPosition;
        
        BaseEditSlotController bc = spawnedSlot.GetComponent<BaseEditSlotController>();
        bc.initialise(slotID, equipmentSlot, minX, maxX);

        // Unity defers Destroy to the end of the frame, so returning the new controller afterwards
        // still works.
        Destroy(this.gameObject);

        return bc;
    }

    /*-------------------------------------------------------------*/
}
