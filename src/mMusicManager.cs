/*
 * Plays one looping music track through its own AudioSource and fades it around scene changes and
 * capsule openings. The chosen soundtrack, default or metal, is stored in PlayerPrefs and restored
 * in Awake before the first clip loads. When a scene transition would change between battle and
 * menu, muteRoutine fades the music out. After the new scene loads, raiseRoutine waits for the
 * fade-out to finish, swaps in the matching clip and fades back up. All target volumes are the
 * stored user volume times 0.3.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class mMusicManager : Singleton<mMusicManager>
{
    private static readonly string[] MENU_MUSIC = new string[] { "music1" };
    private static readonly string[] BATTLE_MUSIC = new string[] { "music1" };
    /// <summary>
    /// Stores 0 for the default soundtrack and 1 for metal.
    /// </summary>
    private const string CURRENT_SOUNDTRACK = "comitohraje";
    private static readonly string CAPSULE_MUSIC = "openingCapsule";
    private static readonly string METAL_MUSIC = "metal";

    private bool playingBattleMusic;

    private bool muting;
    private bool raising;
    private float fadeFactor;

    private AudioSource musicSource;

    private SOUNDTRACK_TYPE currentType;

    private const float MAX_MUSIC_VOLUME = 0.3f;
    private const string MUSIC_DIRECTORY = "audio/music/";

    private bool inCapsule;

    void Awake()
    {
        restoreSoundtrackType();

        musicSource = gameObject.AddComponent<AudioSource>();
        musicSource.volume = 0f;
        musicSource.loop = true;
        musicSource.playOnAwake = false;

        // Music ignores AudioListener.volume, which mSfxManager sets from the sfx volume and
        // zeroes when sfx are disabled.
        musicSource.ignoreListenerVolume = true;

        GlobalCallbacksManager.Instance.onContainerOpened += capsuleOpeningStarted;
        GlobalCallbacksManager.Instance.onContainerOpeningEnded += containerOpeningEnded;

        loadMenuClip();

        raiseSlowly(0.1f);
    }

    void Start()
    {
        SceneManager.sceneLoaded += sceneLoaded;
        SceneTransitionManager.transitionStarted += changingScene;

        // Music starts muted when the settings have it disabled; pausing the app always mutes it.
        setMute(!mAudioManager.Instance.isMusicEnabled());
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
            setMute(true);
        else
            setMute(!mAudioManager.Instance.isMusicEnabled());
    }

    public SOUNDTRACK_TYPE getCurrentMusicType()
    {
        return currentType;
    }

    public void setSoundtrack(SOUNDTRACK_TYPE type)
    {
        currentType = type;

        switch (type)
        {
            case SOUNDTRACK_TYPE.DEFAULT:
                PlayerPrefs.SetInt(CURRENT_SOUNDTRACK, 0);
                break;
            case SOUNDTRACK_TYPE.METAL:
                PlayerPrefs.SetInt(CURRENT_SOUNDTRACK, 1);
                break;
            default:
                // Any other enum value throws before PlayerPrefs or the clip change.
                throw new System.Exception("Nevim co hrat");
        }

        loadMenuClip();
    }

    private void restoreSoundtrackType()
    {
        if (!PlayerPrefs.HasKey(CURRENT_SOUNDTRACK))
            currentType = SOUNDTRACK_TYPE.DEFAULT;
        else
        {
            int typeInt = PlayerPrefs.GetInt(CURRENT_SOUNDTRACK);
            // Any stored value other than 1 falls back to the default soundtrack.
            if (typeInt == 1)
                currentType = SOUNDTRACK_TYPE.METAL;
            else
                currentType = SOUNDTRACK_TYPE.DEFAULT;
        }
    }

    public void init()
    {
    }

    public void setMute(bool on)
    {
        musicSource.mute = on;
    }

    private void sceneLoaded(Scene scene, LoadSceneMode mode)
    {
        raiseSlowly(0.2f);
    }

    private void changingScene(int sceneIndex)
    {
        // Fades out only when the target scene's battle/menu stage differs from the current one,
        // so moves within the same stage keep playing.
        if (MainSceneManager.isBattleScene(sceneIndex) != playingBattleMusic)
        {
            muteSlowly(0.35f);
        }
    }

    private void loadCapsuleClip()
    {
        musicSource.clip = Resources.Load(MUSIC_DIRECTORY + CAPSULE_MUSIC) as AudioClip;
        musicSource.Play();
    }

    private void capsuleOpeningStarted()
    {
        inCapsule = true;
        StopAllCoroutines();
        StartCoroutine(capsuleOpeningRoutine());
    }

    private void containerOpeningEnded()
    {
        inCapsule = false;
    }

    private IEnumerator capsuleOpeningRoutine()
    {
        // Fades out at half the desired volume per second: a stored volume of 0.2 gives a desired
        // 0.06 and a step of 0.03 per second, so about 2 seconds.
        while (musicSource.volume > 0)
        {
            musicSource.volume -= Time.unscaledDeltaTime * getDesiredAudioSourceVolume() * 0.5f;
            yield return null;
        }

        loadCapsuleClip();

        // The capsule clip rises to 3.3 times the desired volume at the desired volume per second;
        // for a desired 0.06 it reaches 0.198 in about 3.3 seconds.
        while (musicSource.volume < getDesiredAudioSourceVolume() * 3.3f)
        {
            musicSource.volume += Time.unscaledDeltaTime * getDesiredAudioSourceVolume();
            yield return null;
        }

        // Holds here until containerOpeningEnded clears inCapsule.
        while (inCapsule)
        {
            yield return null;
        }

        while (musicSource.volume > 0)
        {
            musicSource.volume -= Time.unscaledDeltaTime * getDesiredAudioSourceVolume();
            yield return null;
        }

        loadMenuClip();

        while (musicSource.volume < getDesiredAudioSourceVolume())
        {
            // Rises at the desired volume times 0.3 per second; for a desired 0.06 that is 0.018
            // per second, about 3.3 seconds.
            musicSource.volume += Time.unscaledDeltaTime * getDesiredAudioSourceVolume() * MAX_MUSIC_VOLUME;
            yield return null;
        }
    }

    private void loadMenuClip()
    {
        if (currentType == SOUNDTRACK_TYPE.DEFAULT)
        {
            // Random.Range with int arguments excludes the maximum, so the index covers exactly
            // the array.
            musicSource.clip = Resources.Load(MUSIC_DIRECTORY + MENU_MUSIC[UnityEngine.Random.Range(0, MENU_MUSIC.Length)]) as AudioClip;
            musicSource.Play();
        }
        else if (currentType == SOUNDTRACK_TYPE.METAL)
        {
            musicSource.clip = Resources.Load(MUSIC_DIRECTORY + METAL_MUSIC) as AudioClip;
            musicSource.Play();
        }
    }

    /// <summary>
    /// Metal has no battle clip, so under metal the current clip keeps playing.
    /// </summary>
    private void loadBattleClip()
    {
        if (currentType == SOUNDTRACK_TYPE.DEFAULT)
        {
            musicSource.clip = Resources.Load(MUSIC_DIRECTORY + BATTLE_MUSIC[UnityEngine.Random.Range(0, BATTLE_MUSIC.Length)]) as AudioClip;
            musicSource.Play();
        }
    }

    /// <summary>
    /// playingBattleMusic changes only here, and the clip is swapped only when the stage actually
    /// changes.
    /// </summary>
    private void checkMusicStage()
    {
        if (MainSceneManager.isBattleScene(MainSceneManager.getCurrentBuildIndex()) != playingBattleMusic)
        {
            playingBattleMusic = MainSceneManager.isBattleScene(MainSceneManager.getCurrentBuildIndex());

            if (!playingBattleMusic)
                loadMenuClip();
            else
                loadBattleClip();
        }
    }

    /// <summary>
    /// Clearing raising ends any running raiseRoutine loop; speed lands in fadeFactor, which only
    /// raiseRoutine reads.
    /// </summary>
    public void muteSlowly(float speed = 0.35f)
    {
        fadeFactor = speed;
        muting = true;
        raising = false;

        StartCoroutine(muteRoutine());
    }

    public void raiseSlowly(float speed = 0.1f)
    {
        fadeFactor = speed;

        // A raise already in progress picks up the new fadeFactor instead of starting a second
        // routine.
        if (!raising)
        {
            raising = true;
            StartCoroutine(raiseRoutine());
        }
    }

    private IEnumerator muteRoutine()
    {
        while (musicSource.volume > 0 && muting)
        {
            // Falls at a third of the desired volume per second: for 0.06 that is 0.02 per second,
            // about 3 seconds to silence.
            musicSource.volume -= Time.unscaledDeltaTime * (getDesiredAudioSourceVolume() / 3f);
            yield return null;
        }

        muting = false;
    }

    private IEnumerator raiseRoutine()
    {
        // Waits out a pending fade-out so the clip swap happens while silent.
        while (muting)
            yield return null;

        checkMusicStage();

        while (musicSource.volume < getDesiredAudioSourceVolume() && raising)
        {
            musicSource.volume += Time.unscaledDeltaTime * getDesiredAudioSourceVolume() * fadeFactor;
            yield return null;
        }

        raising = false;
    }

    private float getDesiredAudioSourceVolume()
    {
        return getVolume() * MAX_MUSIC_VOLUME;
    }

    public void setVolume(float volume)
    {
        PlayerPrefs.SetFloat("musicVolume", volume);
        // Applies the new volume at once, without fading.
        musicSource.volume = getDesiredAudioSourceVolume();
    }

    public float getVolume()
    {
        // Defaults to 0.2 when never set, which gives 0.06 on the source.
        return PlayerPrefs.GetFloat("musicVolume", 0.2f);
    }
}
