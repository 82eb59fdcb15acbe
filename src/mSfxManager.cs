/*
 * Plays sound effects through a ring of 25 AudioSources created in Awake, moving to the next
 * source on each play. Clips are loaded by Resources path at play time, and a missing file throws.
 * The stored sfx volume sets each shot's volume. AudioListener.volume is set to twice that stored
 * volume, or to zero while sfx are disabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class mSfxManager : Singleton<mSfxManager>
{
    private const float SFX_VOLUME_COEFICIENT = 2f;

    private const int SOURCES_COUNT = 25;

    private int currentSource;

    private List<AudioSource> audioSources = new List<AudioSource>();

    public void init()
    {
        if (mAudioManager.Instance.isSfxEnabled())
            AudioListener.volume = getVolume() * 2f;
        else
            AudioListener.volume = 0;
    }

    void Awake()
    {
        // Each source ignores listener volume, so its loudness comes only from the volume passed
        // to PlayOneShot.
        for (int a = 0; a < SOURCES_COUNT; a++)
        {
            audioSources.Add(gameObject.AddComponent<AudioSource>());
            audioSources[a].playOnAwake = false;
            audioSources[a].ignoreListenerVolume = true;
        }
    }

    public void playButtonClick()
    {
        playClip(mSfxClip.BUTTON_CLICK, 0.3f);
    }

    public void playClip(mSfxClip clip, float volume = 1f)
    {
        playClip(clip.getFileName(), volume);
    }

    public void playClip(string filename, float volume = 1f)
    {
        // A null name or disabled sfx returns quietly; a name that loads no clip throws in
        // loadClip.
        if (filename == null)
            return;

        if (!mAudioManager.Instance.isSfxEnabled())
            return;

        startClip(loadClip(filename), volume);
    }

    private AudioClip loadClip(string filename)
    {
        AudioClip clip = Resources.Load(filename) as AudioClip;
        if (clip == null)
            throw new System.ArgumentException("Soundfile not found: " + filename);
        return clip;
    }

    public void startClip(AudioClip clip, float volume)
    {
        // PlayOneShot lets a source overlap clips, and the ring spreads plays over the 25 sources,
        // with currentSource wrapping from 24 back to 0.
        audioSources[currentSource].clip = clip;
        // Example: a button click at 0.3 with the default sfx volume of 0.5 plays at 0.3 × 2 × 0.5
        // = 0.3.
        audioSources[currentSource].PlayOneShot(clip,
            volume * SFX_VOLUME_COEFICIENT * getVolume());

        currentSource++;

        if (currentSource >= SOURCES_COUNT)
            currentSource = 0;
    }

    public void setEnabled(bool enabled)
    {
        if (!enabled)
            AudioListener.volume = 0.0f;
        else
            AudioListener.volume = getVolume() * SFX_VOLUME_COEFICIENT;
    }

    public void setVolume(float volume)
    {
        PlayerPrefs.SetFloat("sfxvolume", volume);
        // The value is always stored, but it is applied to the listener only while sfx are
        // enabled.
        if (mAudioManager.Instance.isSfxEnabled())
            AudioListener.volume = getVolume() * SFX_VOLUME_COEFICIENT;
    }

    public float getVolume()
    {
        // Defaults to 0.5 when never set.
        return PlayerPrefs.GetFloat("sfxvolume", 0.5f);
    }
}
