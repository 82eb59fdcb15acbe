/*
 * Gives a parallax effect: each frame this element's x is set to a followed element's x multiplied
 * by followSpeed, and its own y is kept.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseBackgroundScroller : MonoBehaviour 
{
    RectTransform rect;
    [SerializeField]
    float followSpeed;
    RectTransform followTarget;

    private void Awake()
    {
        rect = GetComponent<RectTransform>();
    }

    public void initialise(RectTransform followTarget)
    {
        this.followTarget = followTarget;
    }

    private void LateUpdate()
    {
        // LateUpdate reads the target after this frame's Update and coroutine moves. initialise
        // must run first, or followTarget is null. For example, a target at x -400 with
        // followSpeed 0.5 puts this element at -200.
        rect.anchoredPosition = new Vector2(followTarget.anchoredPosition.x * followSpeed, rect.anchoredPosition.y);
    }
}
