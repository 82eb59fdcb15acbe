/*
 * Moves a UI element to the right at speed units per second and sends it back to minX once its x
 * passes maxX, so the element loops across the same span.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseBackgroundPreviewElementScroller : MonoBehaviour
{
    [SerializeField]
    float speed;
    [SerializeField]
    float minX;
    [SerializeField]
    float maxX;

    RectTransform rect;

    private void Awake()
    {
        rect = GetComponent<RectTransform>();
    }

    private void Update()
    {
        // The wrap frame only resets x and adds no movement. For example, with maxX 800 and minX
        // -800, an x of 801 jumps to -800 and moves on from the next frame.
        if (rect.anchoredPosition.x > maxX)
        {
            rect.anchoredPosition = new Vector2(minX, rect.anchoredPosition.y);
        }
        else
        {
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x + Time.deltaTime * speed, rect.anchoredPosition.y);

        }
    }
}
