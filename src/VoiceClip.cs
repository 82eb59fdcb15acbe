/*
 * Picks random voice clip paths. On first use it counts the resources in a folder for each voice
 * type and stage. getVoiceClip then returns a numbered path inside that folder, or null when the
 * folder is empty or when less than three seconds of real time have passed since the last returned
 * clip. That delay is shared across all types and stages.
 */
using UnityEngine;
using System.Collections.Generic;

public class VoiceClip : Singleton<VoiceClip>
{
    private const string VOICES_FOLDER = "audio/sfx/voices/";
    private const float MIN_SOUND_INTERVAL = 3f;

    private Dictionary<string, Dictionary<string, int>> voicesMap;

    private float lastPlayedSound;

    public void initialise()
    {
        voicesMap = new Dictionary<string, Dictionary<string, int>>();

        foreach (UnitVoiceType type in System.Enum.GetValues(typeof(UnitVoiceType)))
        {
            Dictionary<string, int> stages = new Dictionary<string, int>();
            foreach (UnitVoiceStage v in System.Enum.GetValues(typeof (UnitVoiceStage)))
            {
                stages.Add(v.ToString().ToLower(), getSoundCount(VOICES_FOLDER + type.ToString().ToLower() + "/" + v.ToString().ToLower() + "/"));
            }
            voicesMap.Add(type.ToString().ToLower(), stages);
        }
    }

    private int getSoundCount(string folder)
    {
        Object[] objs = Resources.LoadAll(folder);

        int size = objs.Length;
        foreach (var o in objs)
        {
            // Assets are loaded only to be counted and are unloaded right away; the clips must be
            // named 1 through the count for the returned paths to match them.
            Resources.UnloadAsset(o);
        }

        return size;
    }

    public string getVoiceClip(UnitVoiceType type, UnitVoiceStage stage)
    {
        if(voicesMap == null)
            initialise();

        if (!shouldPlayVoiceSound(stage))
            return null;

        int count = voicesMap[type.ToString().ToLower()][stage.ToString().ToLower()];
        if (count == 0)
            return null;

        lastPlayedSound = Time.realtimeSinceStartup;
        // The integer Random.Range excludes its upper bound, so a count of 4 gives 1 to 4.
        return VOICES_FOLDER + type.ToString().ToLower() + "/" + stage.ToString().ToLower() + "/" + Random.Range(1, count + 1);
    }

    private bool shouldPlayVoiceSound(UnitVoiceStage stage)
    {
        // lastPlayedSound starts at 0, so calls within the first three seconds after startup also
        // return null.
        if (lastPlayedSound + MIN_SOUND_INTERVAL > Time.realtimeSinceStartup)
        {
            return false;
        }

        return true;
    }
}
