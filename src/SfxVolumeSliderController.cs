/*
 * Binds a 0 to 1 slider to the sound-effect volume, loading the current value on Start and writing
 * back every later change.
 */
using UnityEngine;
using UnityEngine.UI;

public class SfxVolumeSliderController : MonoBehaviour {
    // Use this for initialization
    void Start () {
        Slider slider = GetComponent<Slider>();
        slider.maxValue = 1f;
        slider.minValue = 0f;
        slider.value = mSfxManager.Instance.getVolume();
        slider.onValueChanged.AddListener(volumeChanged);
    }

    void volumeChanged(float volume)
    {
        mSfxManager.Instance.setVolume(volume);
    }
}
