/*
 * Keeps the player's list of pending multiplayer invitations by polling PlayfabManager every five
 * real-time seconds while checking is on and the player qualifies. Each reply is diffed against
 * the stored list, and any change refreshes friends when invitations remain and raises
 * onNewInvitation.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class mInvitationsManager : Singleton<mInvitationsManager> {

    public static Action onNewInvitation;

    private const float CHECK_INTERVAL = 5; // seconds
    private bool checking = false;

    /// <summary>
    /// Starts at zero, so the first poll comes five seconds after startup at the earliest.
    /// </summary>
    private float lastCheckTime;

    private List<Invitation> currentInvitations = new List<Invitation>();


    public void startChecking()
    {
        this.checking = true;
    }

    public void stopChecking()
    {
        this.checking = false;
    }

    public List<Invitation> getCurrentInvitations()
    {
        // Returns the live list, so callers see later updates.
        return this.currentInvitations;
	}

    public void declineInvitation(Invitation invite){
         
    }

    public bool canReceiveInvitation(){
        // Requires tutorial stage above 5, a logged-in account and a nickname.
        return (Singleton<UserProgressManager>.Instance.TutorialStage > 5 && Singleton<AccountManager>.Instance.isUserLoggedIn() && Singleton<PlayfabManager>.Instance.hasNickname());
    }

    private void Update()
    {
        // Uses realtimeSinceStartup, so polling continues while time scale is zero.
        if (this.checking && Time.realtimeSinceStartup > this.lastCheckTime + CHECK_INTERVAL && canReceiveInvitation() )
        {
            // The time is stored when the request is sent, not when the reply arrives.
            this.lastCheckTime = Time.realtimeSinceStartup;

            Singleton<PlayfabManager>.Instance.getMultiplayerInvites(this.updateInvitations);
        }
    }



    private void updateInvitations(List<Invitation> invites)
    {
        bool change = false;

        // delete missing
        var dontContainsArr = new List<Invitation>();
        // Matching uses Invitation's Equals through List.Contains.
        foreach (Invitation oldInv in this.currentInvitations)
        {
            if (!invites.Contains(oldInv))
            {
                // Stale entries are collected first, because removing from the list inside its own
                // foreach would throw.
                dontContainsArr.Add(oldInv);
                change = true;
            }
        }
        foreach (Invitation inv in dontContainsArr)
        {
            currentInvitations.Remove(inv);
        }


        // add new
        foreach (Invitation newInv in invites)
        {
            if (!this.currentInvitations.Contains(newInv))
            {
                this.currentInvitations.Add(newInv);
                change = true;
            }
        }


        if (change)
        {
            if (currentInvitations.Count > 0)
            {
                Singleton<AccountManager>.Instance.actualiseFriends();
            }
            // Raised for any change, including removals, when anything subscribes.
            Action handler = onNewInvitation;
            if (handler != null)
            {
                handler();
            }

        }
    }

}
