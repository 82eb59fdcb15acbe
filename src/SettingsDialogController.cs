/*
 * Settings dialog that locks the scene's back button while open and closes on Escape. hide
 * releases the lock before destroying the dialog. The Android panel is always the one shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsDialogController : MonoBehaviour
{
    [SerializeField] private GameObject iosPanel;
    [SerializeField] private GameObject androidPanel;
    [SerializeField] private Text infoText;

    private void Start()
    {
        SceneNavigator.Instance.setBackButtonLocked(true);
        androidPanel.SetActive(true);
        iosPanel.SetActive(false);
        // The info text combines the app version with two remote-config values, labelled sv and
        // su.
        infoText.text = "version: " + Application.version + "\nsv = " + Singleton<RemoteConfigManager>.Instance.getShowVideo() + "; su = " + Singleton<RemoteConfigManager>.Instance.getShowSurvey();
    }
    
    private void Update()
    {
        // Escape closes the dialog. The back-button lock appears to keep the scene navigator from
        // acting on the same key.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            hide();
        }
    }

    public void hide()
    {
        SceneNavigator.Instance.setBackButtonLocked(false);
        Destroy(gameObject);
    }
}
