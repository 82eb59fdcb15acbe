// Stand-in for the Pollfish survey SDK (global static class): init offers one survey on the next frame,
// its price (POLLFISH_SURVEY_PRICE, default 20) and length in minutes (POLLFISH_SURVEY_LENGTH, default 5)
// carried by surveyReceivedEvent as "playful,price,length"; shown, it completes on the next frame.
// Shown with no survey left, it answers surveyNotAvailableEvent.
using System;
using UnityEngine;

public static class Pollfish
{
    public static event Action<string> surveyCompletedEvent;
    public static event Action<string> surveyReceivedEvent;
    public static event Action surveyOpenedEvent;
    public static event Action surveyClosedEvent;
    public static event Action surveyNotAvailableEvent;
    public static event Action userNotEligibleEvent;

    private static string survey;

    public static void SetEventObjectPollfish(string gameObjectName)
    {
    }

    public static void PollfishInitFunction(int position, int padding, string apiKey, bool live, bool rewarded)
    {
        string offered = survey = "false," + (Environment.GetEnvironmentVariable("POLLFISH_SURVEY_PRICE") ?? "20")
            + "," + (Environment.GetEnvironmentVariable("POLLFISH_SURVEY_LENGTH") ?? "5");
        Headless.Post(() => surveyReceivedEvent?.Invoke(offered));
    }

    public static void ShowPollfish()
    {
        string shown = survey;
        survey = null;
        Headless.Post(() =>
        {
            if (shown == null) surveyNotAvailableEvent?.Invoke();
            else surveyCompletedEvent?.Invoke(shown);
        });
    }

    public static void HidePollfish()
    {
    }
}
