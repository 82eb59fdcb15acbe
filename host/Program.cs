// The start: does the engine's part for the boot scene (build index 0), headless. It creates the
// scene's Starter and SetupController, runs frames until setup has ended, and quits as the engine does.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    static int Main()
    {
        Console.WriteLine("data folder: " + Application.persistentDataPath);
        // Read before setup runs, so the first line shows what an earlier run saved. The same
        // object is read again at login and then shows any value written since.
        var deviceId = new PersistedProString("akountdevajsid");
        Console.WriteLine("saved device id: " + (deviceId.getValue() ?? "none"));
        new GameObject("Starter").AddComponent<Starter>();
        new GameObject("SetupController").AddComponent<SetupController>();
        // Keeps the account line to a single print, because the check below is called repeatedly
        // until it returns true.
        bool loggedIn = false;
        // The limit is 60 * 60 = 3600 frames; ended is false when the check never came true within
        // it.
        bool ended = Headless.RunUntil(() =>
        {
            if (!loggedIn && PlayfabManager.Instance.isLoggedIn())
            {
                loggedIn = true;
                Console.WriteLine("logged in to account " + PlayfabManager.Instance.getPlayfabId() + ", device id " + deviceId.getValue()
                    + ", Google player " + (GPGSManager.Instance.isLoggedIn() ? Social.localUser.id : "none"));
            }
            // Setup counts as ended once SetupController reports loaded or the active scene has
            // build index 6.
            return SetupController.loaded || SceneManager.GetActiveScene().buildIndex == 6;
        }, 60 * 60);
        Console.WriteLine("start count: " + new PersistedValue(PersistedKey.GAME_START_COUNT, 0).getValue());
        Console.WriteLine("prologue played: " + UserProgressManager.Instance.IsMissionCompleted(LevelsProgressManager.MissionIndex.Prolog));
        Console.WriteLine("nickname: " + PlayfabManager.Instance.getNickname());
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().buildIndex);
        Console.WriteLine(ended ? "setup ended" : "setup did not end within the frame limit");
        Headless.Quit();
        // Exit code 1 means setup did not end within the frame limit.
        return ended ? 0 : 1;
    }
}
