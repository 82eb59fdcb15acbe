/*
 * Friend picker: each initialise clears earlier cards, clones the hidden template once per friend
 * in AccountManager's list, and wires every card back here. Clicking a card passes that friend to
 * the caller's callback and hides the panel; cancelling passes null instead. Each card's onLoaded
 * triggers a recount of online friends for the localized header.
 */
using System;
using System.Collections.Generic;
using TinyLocalization;
using UnityEngine;
using UnityEngine.UI;

public class FriendsSelectionController : MonoBehaviour {
    [SerializeField] private GameObject friendCardTemplate;
    [SerializeField] private Localize onlineText;
    [SerializeField] private GameObject noFriends;
    [SerializeField] private GameObject loading;
    
    System.Action<PlayerFriend> onFriendSelected;
    private List<GameObject> renderedCards = new List<GameObject>();

    public void initialise(System.Action<PlayerFriend> onFriendSelected) {
        this.onFriendSelected = onFriendSelected;
        gameObject.SetActive(true);
        renderFriendCards();
    }

    private void friendSelected(PlayerFriend friend) {
        onFriendSelected(friend);
        gameObject.SetActive(false);
    }

    public void cancelFriendSelection() {
        onFriendSelected(null);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Closes the picker as a cancel, so the callback gets null, before opening the social screen.
    /// </summary>
    public void manageFriends() {
        cancelFriendSelection();
        SceneNavigator.Instance.openSocial();
    }
    
    private void renderFriendCards() {
        // The template stays inactive; clones are made from it and activated by their own
        // initialise.
        friendCardTemplate.SetActive(false);
        foreach (GameObject card in renderedCards) {
            Destroy(card);
        }

        renderedCards = new List<GameObject>();
        noFriends.SetActive(false);
        loading.SetActive(true);
        // The list is fetched synchronously, so the loading indicator is switched off again within
        // the same call.
        friendsResult(AccountManager.Instance.getFriendList());
    }
    
    void friendsResult(List<PlayerFriend> friends) {
        // Returns when the panel is not active, leaving the previous state untouched.
        if (!gameObject.activeInHierarchy) return;
        loading.SetActive(false);
        if (friends == null || friends.Count == 0) {
            noFriends.SetActive(true);
            return;
        }
        foreach (PlayerFriend friend in friends) {
            GameObject card = Instantiate(friendCardTemplate, friendCardTemplate.transform.parent);
            card.GetComponent<FriendCardController>().initialise(friend, () => {
                setOnlineCount();
            }, friendSelected);
            renderedCards.Add(card);
        }
        noFriends.SetActive(renderedCards.Count == 0);
    }

    void setOnlineCount() {
        int online = 0;
        foreach (GameObject card in renderedCards) {
            FriendCardController fc = card.GetComponent<FriendCardController>();
            if (fc != null && fc.isOnline())
                ++online;
        }

        onlineText.SetStringParameter("online", "" + online);
    }
}
