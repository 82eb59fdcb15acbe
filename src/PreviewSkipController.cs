/*
 * Shows the skip button by enabling every child Image for two seconds, after which Update hides it
 * again. Skipping hides the button and the preview panel and makes game time run ten times faster.
 * Both showing and skipping do nothing when skippable is false.
 */
using UnityEngine;

public class PreviewSkipController : MonoBehaviour {

    private bool skipButtonVisible;
    private float skipButtonTime;

    [SerializeField] private bool skippable = true;

    void Awake()
    {
        hideSkipButton();
    }

    void Update()
    {
        checkSkipButton();
    }

    private void checkSkipButton()
    {
        if (skipButtonVisible)
        {
            // Counts down in scaled time, so once a skip sets timeScale to 10 the remaining time
            // runs out ten times faster.
            skipButtonTime -= Time.deltaTime;
            if (skipButtonTime < 0)
            {
                hideSkipButton();
            }
        }
    }

    public void showSkipButton()
    {
        if (skippable)
        {
            foreach (var t in GetComponentsInChildren<UnityEngine.UI.Image>())
            {
                t.enabled = true;
            }

            skipButtonVisible = true;
            skipButtonTime = 2f;
        }
    }

    private void hideSkipButton()
    {
        foreach (var t in GetComponentsInChildren<UnityEngine.UI.Image>())
        {
            t.enabled = false;
        }

        skipButtonVisible = false;
    }

    public void skipPreview()
    {
        if (skippable)
        {
            hideSkipButton();
            UiManager.getInstance().togglePreviewPanel(false);

            Time.timeScale = 10;
        }
    }
}
