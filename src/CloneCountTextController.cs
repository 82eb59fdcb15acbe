/*
 * Drives the clone-count label and star display through static methods that act on the single
 * instance stored in Awake, so Awake must have run before either method is called.
 * showOnlyCloneCount hides the star panel and switches to the no-star shadow. setCloneCount sets
 * the text and greys out missing stars.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controls clone count images shown on the top part of the ingame screen.
/// </summary>
public class CloneCountTextController : MonoBehaviour {
    private static CloneCountTextController instance;
    [SerializeField] private RectTransform starsPanel;
    [SerializeField] private GameObject threeStarsShadow;
    [SerializeField] private GameObject oneStarShadow;
    [SerializeField] private GameObject cloneCountShadow;
    [SerializeField] private GameObject cloneCountNostarsShadow;
    [SerializeField] private GameObject star3;
    [SerializeField] private GameObject star2;
    [SerializeField] private GameObject back3;
    [SerializeField] private GameObject back2;
    private void Awake() {
        instance = this;
    }

    public static void showOnlyCloneCount(string text) {
        instance.GetComponent<Text>().text = text;
        instance.starsPanel.gameObject.SetActive(false);
        instance.threeStarsShadow.SetActive(false);
        instance.oneStarShadow.SetActive(false);
        instance.cloneCountShadow.SetActive(false);
        instance.cloneCountNostarsShadow.SetActive(true);
    }

    public static void setCloneCount(string text, int stars, bool singleStarLevel = false) {
        instance.GetComponent<Text>().text = text;
        // Stars are only ever hidden here, never shown again. With stars = 1, both star3 and star2
        // are replaced by their backgrounds; with 3, nothing changes.
        if (stars < 3) {
            instance.star3.SetActive(false);
            instance.back3.SetActive(true);
        }
        if (stars < 2) {
            instance.star2.SetActive(false);
            instance.back2.SetActive(true);
        }
        // A single-star level also hides the grey backgrounds and swaps the three-star shadow for
        // the one-star shadow.
        if (singleStarLevel) {
            instance.back2.SetActive(false);
            instance.back3.SetActive(false);
            instance.threeStarsShadow.SetActive(false);
            instance.oneStarShadow.SetActive(true);
        }
    }
}
