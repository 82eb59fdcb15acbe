/*
 * Shifts this renderer's sorting order by sortOrderDelta once, on Awake.
 */
using UnityEngine;

public class SortOrderIncrementer : MonoBehaviour {
    [SerializeField] private int sortOrderDelta;

    private void Awake() {
        GetComponent<Renderer>().sortingOrder += sortOrderDelta;
    }
}
