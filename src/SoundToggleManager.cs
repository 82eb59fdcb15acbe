/*
 * Keeps a Toggle and the stored sound-effect setting in step: Start copies the setting into the
 * toggle, changed writes the toggle back, and both gray the optional image when it is off.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundToggleManager : MonoBehaviour {

    [SerializeField]
    private Image image;

    [SerializeField]
    private Material grayscale;

    // Use this for initialization
    void Start () {
        GetComponent<Toggle>().isOn = mAudioManager.Instance.isSfxEnabled();
        if(image != null)
			image.material = GetComponent<Toggle>().isOn ? null : grayscale;
    }
    
    public void changed()
    {
        mAudioManager.Instance.setSfxEnabled(GetComponent<Toggle>().isOn);
        if(image != null)
			image.material = GetComponent<Toggle>().isOn ? null : grayscale;
    }
}
