/*
 * Keeps the most recently awakened UI manager in a static field and owns an optional unit-control
 * panel. The panel's visibility is stored separately from the panel itself, so showUnitControl and
 * addUnitControlUI can be called in either order.
 */
using UnityEngine;

/// <summary>
/// Manages game UI depending on the selected mode.
/// </summary>
public abstract class BaseUiManager : MonoBehaviour {
    public static BaseUiManager instance;
    private RectTransform unitControl;
    private bool unitControlShown = true;

    protected virtual void Awake() {
        instance = this;
    }

    public virtual void addUnitControlUI(RectTransform rect) {
        unitControl = rect;
        // Passing false keeps the panel's local layout values. The zero offsets then put its edges
        // exactly on its anchors.
        rect.SetParent(GetComponent<RectTransform>(), false);
        rect.localScale = new Vector3(1, 1, 1);
        rect.offsetMax = new Vector2(0, 0);
        rect.offsetMin = new Vector2(0, 0);
        // Reapplies the last requested visibility, so a hide issued before the panel was added
        // still takes effect.
        showUnitControl(unitControlShown);
    }

    public virtual void showUnitControl(bool show) {
        unitControlShown = show;
        if (unitControl != null) {
            unitControl.gameObject.SetActive(show);
        }
    }

    /// <summary>
    /// Returns null until a panel has been added.
    /// </summary>
    public virtual UnitUIManager getUnitControl() {
        if (unitControl != null) {
            return unitControl.gameObject.GetComponent<UnitUIManager>();
        }
        return null;
    }

    public virtual bool supportsDroppingBlueCoins() {
        return true;
    }
}
