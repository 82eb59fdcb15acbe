/*
 * Mirrors the horizontal alignment of each card text, swapping left and right for middle and lower
 * anchors; texts with any other alignment, such as centred or upper, are left unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkirmishPlayerCardsController : MonoBehaviour
{
    public Text[] cardTexts;

    public void flipTexts()
    {
        foreach (var t in cardTexts)
        {
            if (t.alignment == TextAnchor.MiddleRight)
            {
                t.alignment = TextAnchor.MiddleLeft;
            }
            else if (t.alignment == TextAnchor.MiddleLeft)
            {
                t.alignment = TextAnchor.MiddleRight;
            }
            else if (t.alignment == TextAnchor.LowerRight)
            {
                t.alignment = TextAnchor.LowerLeft;
            }
            else if (t.alignment == TextAnchor.LowerLeft)
            {
                t.alignment = TextAnchor.LowerRight;
            }
        }
    }
}
