/*
 * Social screen: lists the local player's card plus one card per friend, sorted by rating with
 * invitation cards first, and keeps the online-friend count in a localized header. Cards are
 * rebuilt in Start, after a Facebook link succeeds, and on every friend-list update while the
 * dialog is enabled. Each friend card sends accepted invitations back here; they go to the detail
 * navigator or, if there is none, to the lobby scene, and then the dialog is destroyed. The screen
 * also adds friends by nickname through the on-screen keyboard and PlayFab, and shares through an
 * Android send intent or iOS native functions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PlayFab;
using PlayFab.ClientModels;
using TinyLocalization;
using UnityEngine;
using UnityEngine.UI;

public class SocialDialogController : MonoBehaviour, IComparer<GameObject> {
    [SerializeField] private GameObject friendCardTemplate;
    /// <summary>
    /// The local player's card; it stays first in renderedCards across rebuilds and is never
    /// destroyed by them.
    /// </summary>
    [SerializeField] private GameObject youCard;
    [SerializeField] private Localize onlineText;
    [SerializeField] private GameObject inviteFriendButton;
    [SerializeField] private GameObject fbConnectButton;

    private List<GameObject> renderedCards = new List<GameObject>();

    /// <summary>
    /// "__Internal" binds to native code linked into the app itself, which is how Unity calls iOS
    /// plugins.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void showAlertMessage(ref ConfigStruct conf);


    [DllImport("__Internal")]
    private static extern void showSocialSharing(ref SocialSharingStruct conf);


    // Use this for initialization
    void Start() {
        renderFriendCards();
        checkForFb();
    }

    /// <summary>
    /// The connect button shows only when the Facebook SDK is initialised and not logged in; in
    /// every other case, including an uninitialised SDK, the invite button shows.
    /// </summary>
    void checkForFb() {
        if (FacebookManager.Instance.isInitialised() && !FacebookManager.Instance.isLoggedIn()) {
            fbConnectButton.SetActive(true);
            inviteFriendButton.SetActive(false);
        } else {
            fbConnectButton.SetActive(false);
            inviteFriendButton.SetActive(true);
        }
    }

    public void linkFb() {
        AccountManager.Instance.linkFacebookAccount(r => {
            if (r == AccountManager.FacebookLinkResult.SUCCES) {
                // Rerunning Start rebuilds the cards and swaps the buttons now that Facebook is
                // linked.
                Start();
            }
        });
    }

    public void hide() {
        // Destroys rather than deactivates; OnDisable still runs and removes the friend-list
        // subscription.
        Destroy(gameObject);
    }

    private void OnEnable() {
        GlobalCallbacksManager.Instance.onFriendListUpdated += renderFriendCards;
    }

    private void OnDisable() {
        GlobalCallbacksManager.Instance.onFriendListUpdated -= renderFriendCards;
    }

    /// <summary>
    /// Marshaled by ref to the native function, so the field order must match what the native side
    /// reads.
    /// </summary>
    public   struct ConfigStruct
    {
        public string title;
        public string message;
    }
 
    public struct SocialSharingStruct
    {
        public string text;
        public string subject;
        public string filePaths;
    }
 
    /// <summary>
    /// Builds a plain-text ACTION_SEND intent with a subject and text, wraps it in a chooser, and
    /// starts it from Unity's current activity through the Android JNI bridge.
    /// </summary>
    public void inviteFriend() {
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
 
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		
		intentObject.Call<AndroidJavaObject>("setType", "text/plain");
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"),"Clone Armies");
	    	intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), "http://invite.example/app");
 
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
 
        AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject,"Invite friend");
 
        currentActivity.Call("startActivity",chooser);
    }
 
    public static void ShareIOS(string title, string message) {
        ConfigStruct conf = new ConfigStruct();
        conf.title = title;
        conf.message = message;
        showAlertMessage(ref conf);
    }
 
    public static void ShareIOS(string body, string subject, string url, string[] filePaths) {
        SocialSharingStruct conf = new SocialSharingStruct();
        conf.text = body;
        // The paths and url form one ';'-separated string: ["a.png","b.png"] with url "u" gives
        // "a.png;b.png;u", and no files gives just the url.
        string collectedFiles = string.Join(";", filePaths);
        if (string.IsNullOrEmpty(collectedFiles)) {
            collectedFiles = url;
        } else if (!string.IsNullOrEmpty(url)) {
            collectedFiles += ";" + url;
        }
        conf.filePaths = collectedFiles;
        conf.subject = subject;
        showSocialSharing(ref conf);
    }

    public void addFriend() {
        TouchScreenKeyboard keyboard = TouchScreenKeyboard.Open("", TouchScreenKeyboardType.Default, false, false, false, false, "Nickname");
        StartCoroutine(addFriendInputRoutine(keyboard));
    }

    IEnumerator addFriendInputRoutine(TouchScreenKeyboard keyboard) {
        // Polls once per frame until the keyboard is confirmed or cancelled.
        while (!keyboard.done && !keyboard.wasCanceled) {
            yield return null;
        }

        if (!keyboard.wasCanceled) {
            string nickname = keyboard.text.Trim();
            // Whitespace is trimmed before searching; the match arrives at playerSearchResult.
            PlayfabManager.Instance.findPlayers(nickname, playerSearchResult);
        }
    }

    void playerSearchResult(UserAccountInfo player) {
        if (player == null) {
            ToastMessageManager.showMessage("player not found");
            return;
        }

        PlayfabManager.Instance.addFriend(player.PlayFabId, scs => {
            if (scs) {
                ToastMessageManager.showMessage("friend added");
                // On success the friend list is refreshed; a failure reuses the not-found message.
                AccountManager.Instance.actualiseFriends();
            } else {
                ToastMessageManager.showMessage("player not found");
            }
        });
    }

    private void renderFriendCards() {
        friendCardTemplate.SetActive(false);
        // youCard is taken out first so the loop destroys only cloned cards; it then heads the new
        // list.
        renderedCards.Remove(youCard);
        foreach (GameObject card in renderedCards) {
            Destroy(card);
        }

        renderedCards = new List<GameObject>();
        renderedCards.Add(youCard);
        friendsResult(AccountManager.Instance.getFriendList());
    }

    void friendsResult(List<PlayerFriend> friends) {
        foreach (PlayerFriend friend in friends) {
            GameObject card = Instantiate(friendCardTemplate, friendCardTemplate.transform.parent);
            // The card is added before initialise so that the setOnlineCount fired from inside
            // initialise already counts it.
            renderedCards.Add(card);
            card.GetComponent<FriendCardController>().initialise(friend, () => {
                setOnlineCount();
            }, friendCardClicked);
            // Every card reports accepted invitations to acceptInvitation.
            card.GetComponent<FriendCardController>().addAcceptInvitationListener(acceptInvitation);
        }

        sortCards();
    }

    void acceptInvitation(Invitation inv) {
        // A null invitation, which a card without one passes, is ignored and the dialog stays
        // open.
        if (inv == null) return;
        if (BaseDetailNavigator.instance != null)
            BaseDetailNavigator.instance.acceptInvitation(inv);
        else {
            // Without a detail navigator, the invitation is stored for the lobby navigator and the
            // lobby scene loads.
            mLobbyNavigator.currentInvitation = inv;
            SceneTransitionManager.Instance.goToScene(SceneIndex.LOBBY);
        }

        hide();
    }

    void friendCardClicked(PlayerFriend friend) {}

    void sortCards() {
        // Sorts a copy because Compare breaks ties by index in renderedCards, which must keep the
        // old order until sorting ends.
        List<GameObject> sorted = new List<GameObject>(renderedCards);
        sorted.Sort(this);
        renderedCards = sorted;
        int i = 1;
        foreach (GameObject card in renderedCards) {
            // Indices start at 1, so no card is moved into the first sibling slot.
            card.transform.SetSiblingIndex(i);
            i++;
        }
    }

    /// <summary>
    /// Higher rating comes first; equal ratings keep their current list order. Cards with an
    /// invitation report 9999, so they rise to the top. Returns 0 only for the same card; each card
    /// must have an IHasRating component.
    /// </summary>
    public int Compare(GameObject x, GameObject y) {
        if (ReferenceEquals(x, y)) {
            return 0;
        }

        if (x.GetComponent<IHasRating>().getRating() > y.GetComponent<IHasRating>().getRating()) {
            return -1;
        }

        if (x.GetComponent<IHasRating>().getRating() < y.GetComponent<IHasRating>().getRating()) {
            return 1;
        }

        // On a tie, the card earlier in the unsorted list wins; e.g. equal ratings at indices 2
        // and 5 put index 2 first.
        if (renderedCards.IndexOf(x) < renderedCards.IndexOf(y)) {
            return -1;
        }

        return 1;
    }

    void setOnlineCount() {
        // Counts cards whose FriendCardController reports online and skips cards without one; the
        // total fills the "online" parameter of the localized text.
        int online = 0;
        foreach (GameObject card in renderedCards) {
            FriendCardController fc = card.GetComponent<FriendCardController>();
            if (fc != null && fc.isOnline())
                ++online;
        }

        onlineText.SetStringParameter("online", "" + online);
    }
}
