/*
 * Describes a multiplayer invitation; two invitations count as equal, and hash alike, when their
 * room ids match.
 */
using System;

[Serializable]
public class Invitation {
    public int levelId;
    public string inviter;
    public string inviterNickname;
    public string roomId;

    public int getLevelId()
    {
        return levelId;
    }

    public string getInviterName()
    {
        return inviterNickname;
    }

    public override bool Equals(object obj)
    {
        // Only the room id is compared, so the level and inviter fields play no part in equality.
        if(obj.GetType() == typeof(Invitation) && ((Invitation)obj).roomId == this.roomId)
        {
            return true;
        } else
        {
            return false;
        }
    }

    public override int GetHashCode()
    {
        return roomId == null ? 0 : roomId.GetHashCode();
    }
}
