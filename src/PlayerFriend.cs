using PlayFab.ClientModels;

/** Entity containing basic player information, adding support for Facebook. */
public class PlayerFriend : IHasRating {
    private FriendInfo info;
    private int rating;
    /// <summary>
    /// ulong.MaxValue marks "not yet known"; the friend card skips the online-status display for
    /// this value.
    /// </summary>
    private ulong lastOnlineTime = ulong.MaxValue;

    public PlayerFriend(FriendInfo info) {
        this.info = info;
    }

    /** Returns this player's Facebook information, if applicable. */
    public UserFacebookInfo getFacebook() {
        return info.FacebookInfo;
    }

    /** Returns the player's nickname, if set. TitleDisplayName is the in-game nickname field, while Facebook's is FullName.
     *  If neither are available, it returns Player instead. */
    public string getNickname() {
        // Names of length 0 or 1 are skipped, so a single character falls back to the Facebook
        // name or "Player".
        if (info.TitleDisplayName != null && info.TitleDisplayName.Length>1) {
            return info.TitleDisplayName;
        }

        if (info.FacebookInfo != null) {
            if (info.FacebookInfo.FullName != null && info.FacebookInfo.FullName.Length > 1) {
                return info.FacebookInfo.FullName;
            }
        }

        return "Player";
    }

    /** Returns the player's PlayFab ID. */
    public string getPlayfabId() {
        return info.FriendPlayFabId;
    }

    public void setRating(int rating) {
        this.rating = rating;
    }

    public int getRating() {
        return rating;
    }

    public ulong getLastOnlineTime() {
        return lastOnlineTime;
    }

    public void setLastOnlineTime(ulong time) {
        lastOnlineTime = time;
    }
}
