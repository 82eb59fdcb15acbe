// Friends and invitations, the referral programme (account linking: ViewTests).
using System;
using System.Linq;
using Firebase.DynamicLinks;
using PlayFab;
using UnityEngine;
using Xunit;

public class SocialTests : GameTest
{
    /// <summary>
    /// Looks up the local player's account in PlayFabTitle by the id the manager reports, so tests
    /// can change server-side fields such as Invites, ReferredCount or ReferredBy directly.
    /// </summary>
    static PlayFabAccount Me()
    {
        return PlayFabTitle.Find(PlayfabManager.Instance.getPlayfabId());
    }

    [Fact]
    public void AddedFriendIsListedWithRatingAndOnlineTime()
    {
        StartGame();
        var friend = PlayFabTitle.Create("friend-device");
        friend.DisplayName = "Buddy";
        friend.Statistics["Skirmish score"] = 321;
        bool? added = null;
        // The first addFriend for this id must report true; repeating it with the same id must
        // report false, so a duplicate friend is refused.
        PlayfabManager.Instance.addFriend(friend.PlayFabId, ok => added = ok);
        Frames(2);
        Assert.True(added);
        PlayfabManager.Instance.addFriend(friend.PlayFabId, ok => added = ok);
        Frames(2);
        Assert.False(added);
        Seconds(1);
        AccountManager.Instance.actualiseFriends();
        var friends = AccountManager.Instance;
        // The friend list changes only through actualiseFriends; the wait ends once the single
        // entry carries the rating 321 and a last-online time other than ulong.MaxValue.
        Assert.True(Headless.RunUntil(() => friends.getFriendList().Count == 1 && friends.getFriendList()[0].getRating() == 321
            && friends.getFriendList()[0].getLastOnlineTime() != ulong.MaxValue, 600));
        Assert.Equal("Buddy", friends.getFriendList()[0].getNickname());
    }

    [Fact]
    public void InvitationsFollowTheServerListOncePlayerMayReceiveThem()
    {
        StartGame();
        Assert.True(Headless.RunUntil(() => PlayfabManager.Instance.hasNickname(), 600));
        int raised = 0;
        mInvitationsManager.onNewInvitation = () => raised++;
        var invites = mInvitationsManager.Instance;
        string me = PlayfabManager.Instance.getPlayfabId();
        // The player invites itself twice to level 37; while the tutorial stage is below 6 the
        // checker keeps the invitation list empty.
        PlayfabManager.Instance.invitePlayerToMultiMatch(me, 37, "INVITED-1-a");
        PlayfabManager.Instance.invitePlayerToMultiMatch(me, 37, "INVITED-2-a");
        invites.startChecking();
        Seconds(6);
        Assert.Empty(invites.getCurrentInvitations());

        // Once the tutorial stage reaches 6, both invitations appear in server order and
        // onNewInvitation fires once for the whole batch, not once per invitation.
        new PersistedValue(PersistedKey.TUTORIAL_STAGE, 0).setValue(6);
        Seconds(6);
        Assert.Equal(new[] { "INVITED-1-a", "INVITED-2-a" }, invites.getCurrentInvitations().Select(i => i.roomId));
        Assert.Equal(PlayfabManager.Instance.getNickname(), invites.getCurrentInvitations()[0].getInviterName());
        Assert.Equal(37, invites.getCurrentInvitations()[0].getLevelId());
        Assert.Equal(1, raised);

        // Removing the oldest server invitation and adding a third one makes the local list follow
        // the server; only the new arrival raises the callback, and a later poll with no change
        // leaves the counter at 2.
        Me().Invites.RemoveAt(0);
        PlayfabManager.Instance.invitePlayerToMultiMatch(me, 37, "INVITED-3-a");
        Seconds(6);
        Assert.Equal(new[] { "INVITED-2-a", "INVITED-3-a" }, invites.getCurrentInvitations().Select(i => i.roomId));
        Assert.Equal(2, raised);
        Seconds(6);
        Assert.Equal(2, raised);
    }

    [Fact]
    public void ServerReferralCountPaysOneRewardPerMenuOpening()
    {
        StartGame();
        Assert.True(Headless.RunUntil(() => Persisted(PersistedKey.AWAITING_REFERRAL) == 3, 600));
        // With the server count at 2, each menu opening pays 150 coins and raises REFERRED_COUNT
        // by one; the third opening pays nothing, so the total stays at 300.
        Me().ReferredCount = 2;
        int coins = CurrencyManager.Instance.GetCurrentCoins();
        GlobalCallbacksManager.Instance.mainMenuOpened(null, null);
        Frames(3);
        Assert.Equal(coins + 150, CurrencyManager.Instance.GetCurrentCoins());
        Assert.Equal(1, Persisted(PersistedKey.REFERRED_COUNT));
        GlobalCallbacksManager.Instance.mainMenuOpened(null, null);
        Frames(3);
        GlobalCallbacksManager.Instance.mainMenuOpened(null, null);
        Frames(3);
        Assert.Equal(coins + 300, CurrencyManager.Instance.GetCurrentCoins());
        Assert.Equal(2, Persisted(PersistedKey.REFERRED_COUNT));
    }

    [Fact]
    public void OnlyTheFirstInviteLinkOfANewAccountRegistersTheInviter()
    {
        StartGame();
        var inviter = PlayFabTitle.Create("inviter-device");
        // The inviter's PlayFab id travels in the invdb query parameter of the link.
        var link = new Uri("https://invite.page.link/x?invdb=" + inviter.PlayFabId + ".&utm=1");
        DateTime created = PlayfabManager.Instance.getCreatedTime();
        // With the account dated 25 hours back, the link is ignored.
        Set(PlayfabManager.Instance, "createdTime", created.AddHours(-25));
        DynamicLinks.Receive(link);
        Seconds(16);
        Assert.Equal(0, inviter.ReferredCount);

        // Restoring the creation time is not enough; only after REFERRAL_TIMES_STARTED is reset to
        // 0 does a link register the inviter.
        Set(PlayfabManager.Instance, "createdTime", created);
        DynamicLinks.Receive(link);
        Seconds(16);
        Assert.Equal(0, inviter.ReferredCount);

        new PersistedValue(PersistedKey.REFERRAL_TIMES_STARTED, 0).setValue(0);
        DynamicLinks.Receive(link);
        Seconds(16);
        Assert.Equal(1, inviter.ReferredCount);
        Assert.Equal(inviter.PlayFabId, Me().ReferredBy);
    }
}
