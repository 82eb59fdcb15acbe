/*
 * Matchmaking panel for skirmish games. Each entry point calls Show, which locks the back button,
 * then starts MatchingRoutine with a function that begins connecting and reports a
 * MatchmakingResult through a callback. The entry points cover ranked quickplay or a scripted
 * tutorial opponent, accepting an invitation, and inviting a friend. The routine waits frame by
 * frame for a result other than WAITING; on SUCCESS it fills in the opponent, disables cancel,
 * counts down and starts the skirmish mission, and on anything else it calls cancelMatching.
 * Pausing the app also cancels.
 */
using System.Collections;
using PlayFab;
using TinyLocalization;
using UnityEngine;
using UnityEngine.UI;

public class SkirmishAutoMatchPanel : MonoBehaviour {
    /// <summary>
    /// Mission index passed to StartMission when the countdown ends.
    /// </summary>
    private const int SKIRMISH_MISSION_INDEX = 37;
    [SerializeField] private Animator animator;
    [SerializeField] private Text coplayerNameText;
    [SerializeField] private Text coplayerRatingText;
    [SerializeField] private RatingEmblemController coplayerEmblem;
    [SerializeField] private Image coplayerIcon;
    [SerializeField] private Text statusText;
    [SerializeField] private Button cancelButton;
    [SerializeField] private Text playerSubtext;
    [SerializeField] private Text coplayerSubtext;
    [SerializeField] private GameObject playerRating;
    [SerializeField] private GameObject coplayerRating;

    private ConnectionStage stage = ConnectionStage.WAITING;

    public enum ConnectionStage {
        WAITING,
        CONNECTED,
        ERROR,
    }

    /// <summary>
    /// The back button is locked while the panel is shown and unlocked by hide, which passes false.
    /// </summary>
    public void Show(bool b = true) {
        BaseDetailNavigator.instance.setBackButtonLocked(b);
        gameObject.SetActive(b);
    }

    public void hide() {
        Show(false);
    }

    /// <summary>
    /// Unity editor callback that runs when the component is added or reset; it fills the animator
    /// from this object.
    /// </summary>
    void Reset() {
        animator = GetComponent<Animator>();
    }

    void StartTutorialSkirmish() {
        TutorialManager.Instance.Release();
        TutorialArrow.Instance.Hide();
        // No real matchmaking happens here: the lambda sets a tutorial coplayer, makes this client
        // host, sets solo mode and reports SUCCESS at once. MatchingRoutine therefore skips its
        // wait loop and, finishing within 5 s, plays no connected sound.
        StartCoroutine(MatchingRoutine(res => {
            ConnectionController.getInstance().setCoplayer(TutorialStage4.CreateTutorialPlayer());
            ConnectionController.getInstance().setHost(true);
            mNetworkBehaviour.SOLO_MODE = true;
            res?.Invoke(ConnectionController.MatchmakingResult.SUCCESS);
        }, skirmishConnected));
    }
    
    public void ShowSkirmish() {
        Show();

        // Players below tutorial stage 5 get the scripted opponent.
        if (Singleton<UserProgressManager>.Instance.TutorialStage < 5) {
            StartTutorialSkirmish();
        } else {
            StartCoroutine(MatchingRoutine(
                ConnectionController.getInstance().findRankedQuickplaySkirmishMatch, 
                skirmishConnected
            ));
        }
        
        playerRating.SetActive(true);
        coplayerRating.SetActive(true);
        coplayerSubtext.text = string.Empty;    
    }

    /// <summary>
    /// Reports the opponent's rating to the rating manager; only the ranked and tutorial paths pass
    /// this, and the invitation paths pass none.
    /// </summary>
    void skirmishConnected() {
        SkirmishRatingManager.Instance.rankedMatchStarted(ConnectionController.getInstance().getCoplayer().getRating());
    }

    public void ShowAcceptInvitation(Invitation invitation) {
        Show();
        StartCoroutine(MatchingRoutine(res => {
            ConnectionController.getInstance().acceptInviteToCasualSkirmish(res, invitation);
        }));
        
        playerRating.SetActive(false);
        coplayerRating.SetActive(false);
        // The opponent is known up front, so the intro plays and the name and icon are set before
        // connecting; MatchingRoutine sets them again on success.
        animator.SetTrigger("start");
        coplayerNameText.text = invitation.getInviterName();
        coplayerIcon.sprite = PlayerIconsSettings.getSettings().getDefaultIcon(invitation.getInviterName());
        coplayerSubtext.text = string.Empty;
    }

    public void ShowInvitedPlayer(PlayerFriend friend) {
        Show();
        StartCoroutine(MatchingRoutine(res => {
            ConnectionController.getInstance().inviteToCasualSkirmish(res, friend.getPlayfabId());
        }));

        playerRating.SetActive(false);
        coplayerRating.SetActive(false);
        animator.SetTrigger("start");
        coplayerNameText.text = friend.getNickname();
        coplayerIcon.sprite = PlayerIconsSettings.getSettings().getDefaultIcon(friend.getNickname());
        coplayerSubtext.text = "invitation received";
    }

    IEnumerator MatchingRoutine(System.Action<System.Action<ConnectionController.MatchmakingResult>> connection, System.Action onPlayersConnected = null) {
        float matchingStartTime = Time.realtimeSinceStartup;
        statusText.text = "VS";
        ConnectionController.MatchmakingResult result = ConnectionController.MatchmakingResult.WAITING;
        // The callback may run synchronously or in a later frame; it only writes the local result
        // that the loop below polls.
        connection(res => result = res);
        while (result == ConnectionController.MatchmakingResult.WAITING) yield return null;

        if (result == ConnectionController.MatchmakingResult.SUCCESS) {
            // The connected sound plays only when matching took over 5 real seconds, e.g. a match
            // found at 7 s plays it and one found at 2 s does not.
            if (Time.realtimeSinceStartup > matchingStartTime + 5f) {
                Singleton<mSfxManager>.Instance.playClip(mSfxClip.CONNECTED);
            }

            animator.SetTrigger("start");
            coplayerNameText.text = ConnectionController.getInstance().getCoplayer().getNickname();
            coplayerIcon.sprite = PlayerIconsSettings.getSettings().getDefaultIcon(ConnectionController.getInstance().getCoplayer().getNickname());
            coplayerRatingText.text = string.Empty + ConnectionController.getInstance().getCoplayer().getRating();
            coplayerEmblem.showRating(ConnectionController.getInstance().getCoplayer().getRating());
            coplayerSubtext.text = "connected";

            onPlayersConnected?.Invoke();
            
            // Cancel is disabled for the countdown. Realtime waits ignore Time.timeScale: "5"
            // shows after one second, and the mission starts six seconds after connecting, when
            // "0" appears.
            cancelButton.interactable = false;
            yield return new WaitForSecondsRealtime(1);
            statusText.text = "5";
            yield return new WaitForSecondsRealtime(1);
            statusText.text = "4";
            yield return new WaitForSecondsRealtime(1);
            statusText.text = "3";
            yield return new WaitForSecondsRealtime(1);
            statusText.text = "2";
            yield return new WaitForSecondsRealtime(1);
            statusText.text = "1";
            yield return new WaitForSecondsRealtime(1);
            statusText.text = "0";
            BaseDetailNavigator.instance.StartMission(SKIRMISH_MISSION_INDEX);
        } else {
            cancelMatching();
        }
    }

    public void cancelMatching() {
        // Stops MatchingRoutine wherever it is, including mid-countdown when OnApplicationPause
        // triggers the cancel.
        StopAllCoroutines();
        animator.SetTrigger("hide");
        ConnectionController.getInstance().LeaveRoomAndCancelMatchmaking();
    }

    void OnApplicationPause(bool pause) {
        if (pause) {
            cancelMatching();
        }
    }
}
