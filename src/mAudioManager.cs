/*
 * Keeps the music and sound-effect on/off flags in PlayerPrefsPlus under the music and sfx keys,
 * and pushes each change to the matching manager.
 */
using UnityEngine;

public class mAudioManager : Singleton<mAudioManager>
{
    protected mAudioManager()
    {
    }

    public void init()
    {
        Singleton<mMusicManager>.Instance.init();
        Singleton<mSfxManager>.Instance.init();
    }

    public void setMusicEnabled(bool on)
    {
        PlayerPrefsPlus.SetBool("music", on);
        Singleton<mMusicManager>.Instance.setMute(!on);
    }

    public void setSfxEnabled(bool on)
    {
        PlayerPrefsPlus.SetBool("sfx", on);
        Singleton<mSfxManager>.Instance.setEnabled(on);
    }

    public bool isMusicEnabled()
    {
        // A missing key is first written as enabled, which also unmutes the music manager before
        // the value is read.
        if (!PlayerPrefsPlus.HasKey("music"))
        {
            setMusicEnabled(true);
        }
        return PlayerPrefsPlus.GetBool("music", true);
    }

    public bool isSfxEnabled()
    {
        if (!PlayerPrefsPlus.HasKey("sfx"))
        {
            setSfxEnabled(true);
        }
        return PlayerPrefsPlus.GetBool("sfx", true);
    }
}
