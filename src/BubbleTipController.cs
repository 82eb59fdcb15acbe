/*
 * Hides this tip object as soon as any touch begins anywhere on screen, including a touch on the
 * tip itself; showTip only reactivates it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BubbleTipController : MonoBehaviour {

    public void showTip(){
        gameObject.SetActive(true);
    }

    public void hideTip(){
        gameObject.SetActive(false);
    }

    private void Update() {
        for (int i = 0; i < Input.touchCount; i++)
        {
            if (Input.GetTouch(i).phase == TouchPhase.Began)
            {
                hideTip();
            }
        }
    }
}
