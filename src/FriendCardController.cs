/*
 * Fills one friend card in a list: name, profile picture (the Facebook photo when a Facebook ID
 * exists, otherwise a default icon chosen from the nickname), online or last-seen text, rating and
 * emblem, and optionally a pending-invitation banner. initialise must run first, since most other
 * methods read the stored friend. The owner's onLoaded callback fires whenever the online state
 * flips or the invite banner appears or disappears, so lists can recount or re-lay out. onClicked
 * and the accept-invitation listeners pass the friend or the invitation back out. The activated
 * flag, cleared in OnDestroy, stops late asynchronous callbacks from touching a destroyed card.
 */
using System.Security.AccessControl;
using PlayFab;
using PlayFab.ClientModels;
using TinyLocalization;
using UnityEngine;
using UnityEngine.UI;

public class FriendCardController : MonoBehaviour, IHasRating {
    private bool activated = false;
    [SerializeField] private Text userName;
    [SerializeField] private Image profilePicture;
    [SerializeField] private LayoutGroup layout;
    /// <summary>
    /// When true, the card subscribes to new-invitation events while enabled and, in initialise,
    /// looks for an invitation from this friend.
    /// </summary>
    [SerializeField] private bool checkForInvite = false;
    [SerializeField] private GameObject inviteObject;
    /// <summary>
    /// Height added to the card's RectTransform while the invite banner is shown, and removed again
    /// when the banner goes away.
    /// </summary>
    [SerializeField] private float inviteSizeIncrease;
    
    [SerializeField] private GameObject onlineObject;
    [SerializeField] private GameObject offlineObject;
    [SerializeField] private Text onlineText;
    [SerializeField] private Text offlineText;
    [SerializeField] private Text ratingText;
    [SerializeField] private GameObject ratingObject;
    [SerializeField] private RatingEmblemController emblem;
    
    private PlayerFriend friend;
    private System.Action onLoaded;
    private System.Action<PlayerFriend> onClicked;
    private bool online = false;
    private bool loadedStatus = false;
    private bool inviting = false;
    
    /// <summary>
    /// Multicast: each listener added through addAcceptInvitationListener receives the current
    /// invitation, which may be null.
    /// </summary>
    System.Action<Invitation> onAcceptInvitation;
    Invitation currentInvitation = null;

    public void initialise(PlayerFriend friend, System.Action onLoaded = null, System.Action<PlayerFriend> onClicked = null) {
        this.onLoaded = onLoaded;
        this.onClicked = onClicked;
        
        gameObject.SetActive(true);
        this.friend = friend;
        activated = true;

        // The picture arrives through a callback, possibly after this method returns; setPicture
        // then falls back to the default icon if the texture is null.
        if (friend.getFacebook() != null && !string.IsNullOrEmpty(friend.getFacebook().FacebookId)) {
            FacebookManager.Instance.getProfilePicture(friend.getFacebook().FacebookId, setPicture);
        } else {
            setDefaultPicture();
        }

        setName(friend);
        // Both status objects start hidden; if the last-online time is still the ulong.MaxValue
        // default from PlayerFriend, updateOnlineStatus returns early and they stay hidden.
        onlineObject.SetActive(false);
        offlineObject.SetActive(false);                              
        updateOnlineStatus(friend.getLastOnlineTime());

        if (ratingText != null) {
            updateRatingStatus(friend.getRating());
        }

        if (checkForInvite)
            checkInvites();
    }

    void setPicture(Texture2D pic) {
        // A destroyed card has activated cleared, so a download that finishes after OnDestroy is
        // ignored.
        if (!activated) return;
        if (pic == null) {
            setDefaultPicture();
            return;
        }

        Vector2 pivot = new Vector2(0.5f, 0.5f);
        // Uses the whole texture with a centred pivot.
        profilePicture.sprite = Sprite.Create(pic, new Rect(0, 0, pic.width, pic.height), pivot);
        profilePicture.enabled = true;
    }

    public void clicked() {
        onClicked?.Invoke(friend);
    }

    void updateRatingStatus(int rating) {
        if (!activated) return;
        ratingText.enabled = true;
        ratingText.text = string.Empty + rating;
        if (emblem != null)
            emblem.showRating(rating);
    }

    void setDefaultPicture() {
        // The icon is picked from the nickname, so the same name gets the same default icon.
        profilePicture.sprite = PlayerIconsSettings.getSettings().getDefaultIcon(friend.getNickname());
        profilePicture.enabled = true;
    }

    void setName(PlayerFriend friend) {
        userName.text = friend.getNickname();
    }

    private void OnDestroy() {
        activated = false;
    }

    void setOnlineStatus() {
        offlineObject.SetActive(false);
        onlineObject.SetActive(true);
        onlineText.text = "ONLINE";
    }

    void setOfflineStatus(float lastOnlineTime) {
        onlineObject.SetActive(false);
        offlineObject.SetActive(true);
        // Takes seconds. Below 300 the text is fixed; above that, whole units are truncated, e.g.
        // 7500 gives 7500/3600 = 2 hours and 90000 gives 1 day. Months count as 30 days and years
        // as 12 such months.
        if (lastOnlineTime < 300) {
            offlineText.text = "5 minutes ago";
        } else if (lastOnlineTime < 3600) {
            offlineText.text = (int) (lastOnlineTime / 60) + " minute(s) ago";
        } else if (lastOnlineTime < 3600 * 24) {
            offlineText.text = (int) (lastOnlineTime / 3600) + " hour(s) ago";
        } else if (lastOnlineTime < 3600 * 24 * 30) {
            offlineText.text = (int) (lastOnlineTime / 3600 / 24) + " day(s) ago";
        } else if (lastOnlineTime < 3600 * 24 * 30 * 12) {
            offlineText.text = (int)(lastOnlineTime / 3600 / 24 / 30) + " month(s) ago";
        } else {
            offlineText.text = (int)(lastOnlineTime / 3600 / 24 / 30 / 12) + "year(s) ago";
        }
    }

    void updateOnlineStatus(ulong lastOnlineTime) {
        if (!activated || lastOnlineTime == ulong.MaxValue)
            return;
        // Divided by 1000 so that the thresholds here and in setOfflineStatus read seconds; e.g.
        // 90000 becomes 90, which is below 120, so the friend is online, while 600000 becomes 600
        // and shows 10 minutes.
        lastOnlineTime /= 1000;

        bool wasOnline = online;
        if (lastOnlineTime < 120) {
            online = true;
            setOnlineStatus();
        }
        else  {
            online = false;
            setOfflineStatus(lastOnlineTime);
        }

        // onLoaded fires only on a change, so a friend first seen offline (false before, false
        // after) triggers nothing.
        if (wasOnline != online && onLoaded != null) {
            onLoaded();
        }

        loadedStatus = true;
    }

    public int getRating() {
        // Returns 9999 while an invitation is pending, so lists sorting by descending rating put
        // this card above the others.
        if (currentInvitation != null)
            return 9999;
        return friend.getRating();
    }

    public bool isOnline() {
        return online;
    }

    public void addAcceptInvitationListener(System.Action<Invitation> action) {
        onAcceptInvitation += action;
    }

    public void acceptInvitation() {
        onAcceptInvitation?.Invoke(currentInvitation);
    }
    
    void checkInvites() {
        if (inviteObject == null) return;
        currentInvitation = null;
        // Takes the first invitation whose inviter equals this friend's PlayFab ID; if none
        // matches, currentInvitation stays null.
        foreach (Invitation inv in mInvitationsManager.Instance.getCurrentInvitations()) {
            if (inv.inviter.Equals(friend.getPlayfabId())) {
                currentInvitation = inv;
                break;
            }
        }
        // The inviting flag makes the resize happen once per transition: a repeat call with the
        // invitation still present changes nothing, so the height never grows twice.
        if (currentInvitation != null && !inviting) {
            inviting = true;
            inviteObject.SetActive(true);
            GetComponent<RectTransform>().sizeDelta = new Vector2(GetComponent<RectTransform>().sizeDelta.x, GetComponent<RectTransform>().sizeDelta.y + inviteSizeIncrease);
            // Turning the layout group off and on makes it lay out again with the new height.
            layout.enabled = false;
            layout.enabled = true;
            onLoaded?.Invoke();
        } else if (currentInvitation == null && inviting) {
            inviting = false;            
            inviteObject.SetActive(false);
            GetComponent<RectTransform>().sizeDelta = new Vector2(GetComponent<RectTransform>().sizeDelta.x, GetComponent<RectTransform>().sizeDelta.y- inviteSizeIncrease);
            layout.enabled = false;
            layout.enabled = true;
            onLoaded?.Invoke();
        }
    }
    
    private void OnEnable () {
        // The subscription lasts only while the card is enabled and is matched by the removal in
        // OnDisable.
        if (checkForInvite) mInvitationsManager.onNewInvitation += checkInvites;
    }

    private void OnDisable () {
        if (checkForInvite)mInvitationsManager.onNewInvitation -= checkInvites;
    }
}
