/*
 * Shrinks this panel horizontally at startup when the screen is too narrow for its width plus both
 * paddings.
 */
using UnityEngine;
using UnityEngine.UI;

public class BottomPanelScaler : MonoBehaviour
{
    [SerializeField]
    private float width = 0;
    [SerializeField]
    private float padding = 0;

    void Start()
    {
        // Width measured at a 720 height: a 1280x720 screen gives 1280, and width 1200 plus
        // padding 50 twice needs 1300, so the offsets become ±590.
        float currentSize = Screen.width * (720f / Screen.height);
        if (currentSize < width + padding + padding)
        {
            RectTransform rect = GetComponent<RectTransform>();
            rect.offsetMax = new Vector2(currentSize / 2 - padding, rect.offsetMax.y);
            rect.offsetMin = new Vector2(-currentSize / 2 + padding, rect.offsetMin.y);
        }
    }
}
