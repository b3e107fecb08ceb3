/*
 * Holds one peer's identity parsed from a display name of the form
 * UserID_COSPLAYID_LEVEL_UserName. The constructor is private, so MakePeerInfo is the only way to
 * create one, and it returns null whenever the name does not parse.
 */
using UnityEngine;

public class PeerInfo
{
    public string peerID;
    public string displayName;
    public string userID;
    public int cosplayID;
    public int level;
    /// <summary>
    /// Keeps the whole unparsed display name; LobbyInfoPacket sends this field so the receiver can
    /// parse it again.
    /// </summary>
    public string allDisplayName;
    public byte slot;

    PeerInfo( string peerID, string displayName, string userID, int cosplayID, int level, string userName )
    {
        this.peerID = peerID;
        this.allDisplayName = displayName;
        this.userID = userID;
        this.cosplayID = cosplayID;
        this.level = level;
        this.displayName = userName;
    }

    /// <summary>
    /// A separate method from object.ToString, so string formatting and concatenation do not call
    /// it.
    /// </summary>
    public string toString()
    {
        return string.Format( "{0}({1})", allDisplayName, peerID );
    }

    /**
     * @fn
     * 名前の文字列をUserID,COSPLAYID,LEVELに分離する
     * @brief displayNameからUserID,COSPLAYID,LEVELを取得する
     * @param displayName UserID_COSPLAYID_LEVEL_UserName
     * @return 分離に成功したならばPeerInfo、失敗したならばnull
     */
    static public PeerInfo MakePeerInfo( string peerID, string displayName )
    {
        if ( string.IsNullOrEmpty( peerID ) ) return null;
        if ( string.IsNullOrEmpty( displayName ) ) return null;

        string tmp = displayName;
        int p = tmp.IndexOf( '_' );
        if ( p < 0 ) return null;
        string userID = tmp.Substring( 0, p );
        p++;
        tmp = tmp.Substring( p );

        p = tmp.IndexOf( '_' );
        if ( p < 0 ) return null;
        int cosplayID = 0;
        if ( int.TryParse( tmp.Substring( 0, p ), out cosplayID ) == false ) return null;
        p++;
        tmp = tmp.Substring( p );

        p = tmp.IndexOf( '_' );
        if ( p < 0 ) return null;
        int level = 0;
        if ( int.TryParse( tmp.Substring( 0, p ), out level ) == false ) return null;
        p++;
        tmp = tmp.Substring( p );

        // Only the first three underscores split fields, so "u1_5_12_a_b" gives userID "u1",
        // cosplayID 5, level 12 and name "a_b".
        if ( string.IsNullOrEmpty( tmp ) ) return null;
        string userName = tmp;

        return new PeerInfo( peerID, displayName, userID, cosplayID, level, userName );
    }
}
