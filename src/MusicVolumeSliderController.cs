/*
 * Binds a 0 to 1 slider to the music volume, loading the current value on Start and writing back
 * every change.
 */
using UnityEngine;
using UnityEngine.UI;

public class MusicVolumeSliderController : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Slider slider = GetComponent<Slider>();
        slider.maxValue = 1f;
        slider.minValue = 0f;
        slider.value = mMusicManager.Instance.getVolume();
        // The listener is added after the initial value is set, so loading that value does not
        // write it back.
        slider.onValueChanged.AddListener(volumeChanged);
    }

    void volumeChanged(float volume)
    {
        mMusicManager.Instance.setVolume(volume);
    }
}
