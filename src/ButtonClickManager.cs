/*
 * Plays the shared button-click sound when the attached Button is clicked or the attached Toggle
 * changes, with one debounce shared by every instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonClickManager : MonoBehaviour {

    /// <summary>
    /// Static, so a click on any button within 0.15 s of the last sound stays silent, measured in
    /// unscaled time.
    /// </summary>
    static float lastClickTime = 0;

    // Use this for initialization
    void Start () {
if (GetComponent<Button>())
        GetComponent<Button>().onClick.AddListener(clicked);
if (GetComponent<Toggle>())
        GetComponent<Toggle>().onValueChanged.AddListener(clicked);
    }

    public void clicked()
    {
        if(lastClickTime + 0.15f > Time.unscaledTime)
            return;
        lastClickTime = Time.unscaledTime;
        Singleton<mSfxManager>.Instance.playButtonClick();
    }

    public void clicked(bool dummy)
    {
        clicked();
    }
}
