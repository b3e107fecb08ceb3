/*
 * Turns one string-keyed record describing a friend link into typed, read-only fields, and turns
 * them back into an object dictionary. Through the implicit conversion a raw record can be
 * assigned directly to a Friend. Every field is parsed in the constructor, so a missing key or an
 * unparseable value throws there. user_id is always a copy of friend_user_id.
 */
using System.Collections.Generic;
using System;

public class Friend : RecordBase<Friend> {
    public static string primaryKey = "id";

    /// <summary>
    /// status holds one of these values as a plain int, and isFriend tests it against Friend (3).
    /// </summary>
    public enum FriendStatus {
        Send = 1,
        Receive = 2,
        Friend = 3
    };

    public int id {
        get;
        private set;
    }
    public int owner_user_id {
        get;
        private set;
    }
    public int friend_user_id {
        get;
        private set;
    }
    public int status {
        get;
        private set;
    }
    public System.DateTime send_open_at {
        get;
        private set;
    }
    public System.DateTime created_at {
        get;
        private set;
    }
    public System.DateTime updated_at {
        get;
        private set;
    }

    //common
    public int user_id {
        get;
        private set;
    }
    public Friend(Dictionary<string, string> record) {
        id = int.Parse(record["id"]);
        owner_user_id = int.Parse(record["owner_user_id"]);
        friend_user_id = int.Parse(record["friend_user_id"]);
        status = int.Parse(record["status"]);
        send_open_at = DateTime.Parse(record["send_open_at"]);
        created_at = DateTime.Parse(record["created_at"]);
        updated_at = DateTime.Parse(record["updated_at"]);

        //common
        user_id = friend_user_id;
    }

    public static implicit operator Friend(Dictionary<string, string> record) {
        return new Friend(record);
    }
    /// <summary>
    /// Returns true only strictly after send_open_at, so at exactly that moment it returns false.
    /// </summary>
    public bool isSendOepnEnable() {
        DateTime now = Util.DateTimeNow();
        return now > send_open_at;
    }
    public bool isFriend() {
        return status == (int)FriendStatus.Friend;
    }

    public Dictionary<string, object> convert2Dictionary() {
        var recode = new Dictionary<string, object>();

        // The result has eight entries, with dates kept as DateTime values rather than strings.
        recode.Add("id", id);
        recode.Add("owner_user_id", owner_user_id);
        recode.Add("friend_user_id", friend_user_id);
        recode.Add("status", status);
        recode.Add("send_open_at", send_open_at);
        recode.Add("created_at", created_at);
        recode.Add("updated_at", updated_at);

        recode.Add("user_id", user_id);

        return recode;
    }
}
