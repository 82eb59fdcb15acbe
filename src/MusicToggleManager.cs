/*
 * Keeps a Toggle and the stored music setting in step: Start copies the setting into the toggle,
 * changed writes the toggle back, and both gray the optional image when it is off.
 */
using UnityEngine;
using UnityEngine.UI;

public class MusicToggleManager : MonoBehaviour {

    [SerializeField]
    private Image image;

    [SerializeField]
    private Material grayscale;

    // Use this for initialization
    void Start () {
        GetComponent<Toggle>().isOn = mAudioManager.Instance.isMusicEnabled();
        if(image != null)
			image.material = GetComponent<Toggle>().isOn ? null : grayscale;
    }

    public void changed()
    {
        mAudioManager.Instance.setMusicEnabled(GetComponent<Toggle>().isOn);
        if(image != null)
			image.material = GetComponent<Toggle>().isOn ? null : grayscale;
    }
}
