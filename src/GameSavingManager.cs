/*
 * Backs up integer PlayerPrefs to PlayFab user data and restores them, and separately keeps one
 * in-progress mission on disk. Cloud saving is gated by the "savnuto" flag, which is set once play
 * time exceeds 1200 and more than 4 stars are earned, and is throttled to once per 600 s. Recovery
 * runs only while that flag is unset and sets it after data arrives. Prefs are packed into one
 * string under SAVE_ID as key@=value@; pairs. Coroutines spread the packing and the network waits
 * over frames.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using System.Text;

public class GameSavingManager : Singleton<GameSavingManager> {

    private const string SAVE_ID = "2GAME_PROGRESS_SAVE2";
    private float lastSaveTime = 0;
    /// <summary>
    /// True while recoverData runs; it is cleared on both the normal and the exception paths.
    /// </summary>
    public bool recoveringData = false;
    private const string END_LINE = "@;", PAIR_JOINT = "@=";

    /// <summary>
    /// Awake appends the app version, so a mission saved under another version is not found.
    /// </summary>
    private string SAVED_GAME = "77svdgm";

    private void Awake()
    {
        SAVED_GAME += Application.version;
    }

    public void initialise()
    {

    }

    /// <summary>
    /// Once a save or a recovery has set the flag, recovery never runs again.
    /// </summary>
    public void doRecover()
    {
        if(Singleton<AccountManager>.Instance.isUserLoggedIn() && !PlayerPrefsPlus.GetBool("savnuto"))
        {
            StartCoroutine(recoverData());
        }
    }

    public void doSave()
    {
        if (!PlayerPrefsPlus.GetBool("savnuto"))
        {
            if (Singleton<UserProgressManager>.Instance.getTimePlayed() > 1200 && Singleton<UserProgressManager>.Instance.getStarsAchievedCount() > 4)
            {
                PlayerPrefsPlus.SetBool("savnuto", true);
            }
            else
            {
                return;
            }
        }

        if (Singleton<AccountManager>.Instance.isUserLoggedIn() && shouldSave())
        {
            StartCoroutine(saveData());
        }
    }

    private bool shouldSave()
    {
        // lastSaveTime starts at 0, so no save happens during the first 600 s of a run. For
        // example, at 300 s the check 0 + 600 > 300 returns false.
        if(lastSaveTime + 600 > Time.realtimeSinceStartup)
        {
            return false;
        }
        return true;
    }

    private void onDataSuccessfulySaved()
    {

    }

    private IEnumerator recoverData()
    {
        recoveringData = true;
        PlayFabError error = null;
        GetUserDataResult result = null;

        // C# forbids yield inside a try that has a catch, so only starting the request is wrapped,
        // and the wait happens outside the try.
        try
        {

            Debug.Log("Recovering data request started");
            GetUserDataRequest request = new GetUserDataRequest();
            request.Keys = new List<string>();
            request.Keys.Add(SAVE_ID);

            PlayFabClientAPI.GetUserData(request,
                (GetUserDataResult res) => {
                    result = res;
                }, (PlayFabError err) => {
                    error = err;
                }
            );
        }
        catch (Exception)
        {
            recoveringData = false;
            throw;
        }

        while (error == null && result == null)
        {
            yield return new WaitForSecondsRealtime(0.5f);
        }

        try
        {
            if (error != null)
            {
                Debug.Log("Could not recover " + error.ErrorMessage);
            }
            else
            {
                Debug.Log("Recovering data " + result.DataVersion);
                onRecoverDataReceived(result.Data);
            }
            // Both currency listeners are notified and the tutorial restarts even when recovery
            // failed.
            Singleton<CurrencyManager>.Instance.balanceChange(false);
            Singleton<CurrencyManager>.Instance.balanceChange(true);
            TutorialManager.Instance.Restart();
            recoveringData = false;
        }
        catch (Exception)
        {
            recoveringData = false;
            throw;
        }

        
    }

    /// <summary>
    /// Writes each key@=value@; pair back as a PlayerPrefs int. Values that fail to parse are
    /// skipped.
    /// </summary>
    private void onRecoverDataReceived(Dictionary<string, UserDataRecord> data)
    {
        string dataString = null;

        foreach (KeyValuePair<string, UserDataRecord> i in data)
        {
            if (i.Key.Equals(SAVE_ID))
            {
                dataString = i.Value.Value;
            }
        }

        if (dataString == null)
        {
            return;
        }

        int position = 0;

        Debug.Log("Recovering data key iterating started");

        // At least 7 characters must remain after position for a pair to be read. For example,
        // "ab@=1@;" (7 characters) is read, while "a@=1@;" (6) is not.
        while (position + PAIR_JOINT.Length + END_LINE.Length +2 < dataString.Length)
        {
            Debug.Log("Recovering data key iterating " + position);
            string key = dataString.Substring(position, dataString.IndexOf(PAIR_JOINT, position) - position);
            position = dataString.IndexOf(PAIR_JOINT, position) + PAIR_JOINT.Length;

            string value = dataString.Substring(position, dataString.IndexOf(END_LINE, position) - position);
            position = dataString.IndexOf(END_LINE, position) + END_LINE.Length;

            try
            {
                PlayerPrefs.SetInt(key, int.Parse(value));
            }
            catch (System.Exception) { }
        }

        Debug.Log("Recovering data completed");
        // With the flag set, doSave skips its thresholds and doRecover will not run again.
        PlayerPrefsPlus.SetBool("savnuto", true);
    }

    private IEnumerator saveData()
    {
        // The time is stamped before uploading, so a failed upload still blocks saves for 600 s.
        lastSaveTime = Time.realtimeSinceStartup;
        Debug.Log("Started converting saved data. Time - " + Time.realtimeSinceStartup);
        Dictionary<string, string> data = new Dictionary<string, string>();

        // Unity runs a yielded IEnumerator as a nested coroutine and resumes here when it ends.
        yield return populateData(data);

        // Driven by hand, one pair per frame; the last value it yields is the built string, read
        // through Current once MoveNext returns false.
        IEnumerator stringRoutine = dictionaryToString(data);

        while (stringRoutine.MoveNext())
        {
            yield return null;
        }

        UpdateUserDataRequest request = new UpdateUserDataRequest();
        request.Data = new Dictionary<string, string>();

        request.Data.Add(SAVE_ID, (string)stringRoutine.Current);
        UpdateUserDataResult result = null;    
        PlayFabError error = null;

        Debug.Log("Started uploading saved data. Time - " + Time.realtimeSinceStartup);

        PlayFabClientAPI.UpdateUserData(request,
            (UpdateUserDataResult res) => {
                result = res;
            }, (PlayFabError err) => {
                error = err;
            }
            );

        while (error == null && result == null)
        {
            yield return new WaitForSecondsRealtime(0.5f);
        }

        if (error != null)
        {
        }
        else
        {
            Debug.Log("Uploaded saved data. Time - " + Time.realtimeSinceStartup);
            onDataSuccessfulySaved();
        }
    }

    /// <summary>
    /// Copies only the PersistedKey keys that exist, reading each as an int, and yields a frame
    /// after every 4 entries.
    /// </summary>
    private IEnumerator populateData(Dictionary<string, string> data)
    {
        int count = 0;
        foreach (string i in PersistedKey.getAllStringKeys())
        {
            if (!PlayerPrefs.HasKey(i))
                continue;
            data.Add(i,"" + PlayerPrefs.GetInt(i));
            count++;
            if (count > 3)
            {
                count = 0;
                yield return null;
            }
        }
    }

    private IEnumerator dictionaryToString(Dictionary<string, string> dict)
    {
        var builder = new StringBuilder(1024);
        foreach (var pair in dict)
        {
            builder.Append(pair.Key + PAIR_JOINT + pair.Value + END_LINE);
            yield return null;
        }
        yield return builder.ToString();
    }






    /// <summary>
    /// Stores the mission id in prefs and the records in a file named by SAVED_GAME. Any exception
    /// is only logged.
    /// </summary>
    public void saveMissionState(int missionId, List<UnitMovementsRecord> cloneRecords)
    {
        try
        {
            PlayerPrefs.SetInt(SAVED_GAME, missionId);
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Create(Application.persistentDataPath + "/" + SAVED_GAME);
            bf.Serialize(file, cloneRecords);
            file.Close();
        }
        catch(Exception e)
        {
            Debug.Log("Could not save " + e.Message);
        }
    }

    public List<UnitMovementsRecord> loadMissionState()
    {
        List<UnitMovementsRecord> cloneRecords = null;

        try
        {
            if (File.Exists(Application.persistentDataPath + "/" + SAVED_GAME))
            {
                BinaryFormatter bf = new BinaryFormatter();
                FileStream file = File.Open(Application.persistentDataPath + "/" + SAVED_GAME, FileMode.Open);
                cloneRecords = (List<UnitMovementsRecord>)bf.Deserialize(file);
                file.Close();
            }
        }
        catch(Exception e)
        {
            Debug.Log("Could not load mission state - " + e.Message);
            cloneRecords = null;
        }

        return cloneRecords;
    }

    /// <summary>
    /// Only the id is reset and the file stays on disk. Because hasSave checks the id first, it
    /// then returns false for every level other than 0.
    /// </summary>
    public void deleteSave()
    {
        PlayerPrefs.SetInt(SAVED_GAME, 0);
    }

    /// <summary>
    /// Needs both a matching id and a readable file, and it deserializes the whole file on every
    /// call.
    /// </summary>
    public bool hasSave(int levelId)
    {
        if (PlayerPrefs.GetInt(SAVED_GAME, 0) == levelId && loadMissionState() != null)
        {
            return true;
        }
        return false;
    }
}
