/*
 * Moves this content's rect far below the screen when it starts.
 */
using UnityEngine;

public class ShopContentController : MonoBehaviour
{
    private void Start()
    {
        GetComponent<RectTransform>().position = new Vector3(0, -9999f, 0f);
    }
}
