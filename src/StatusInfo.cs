/// <summary>
/// バトル前に各プレイヤーが送信するステータス
/// </summary>
public class StatusInfo{

    /// <summary>
    /// peerID can change after construction only through ResetPeerID. The scene replaces a received
    /// peer ID with the local one that way.
    /// </summary>
    public string peerID { get; private set; }
    public string userID { get; private set; }
    public int cosplayID { get; private set; }
    public int cosplayLV { get; private set; }
    public SupporterLevel supporter { get; private set; }
    /// <summary>
    /// The slot is not set by the constructor, so it stays 0 until assigned. The session scene
    /// treats 0 as unassigned.
    /// </summary>
    public byte slot; //自分も含めて相手のスロット番号は知ってないといけない
    /// <summary>
    /// hiPoint is kept as text; the session scene passes a long converted with ToString.
    /// </summary>
    public string hiPoint { get; private set; }
    public string rankClass { get; private set; }

    public StatusInfo( string peerID, 
        int cosplayID, 
        int cosplayLV, 
        string userID, 
        SupporterLevel supporter,
        string hiPoint,
        string rankClass ) {

        this.peerID = peerID;
        this.cosplayID = cosplayID;
        this.cosplayLV = cosplayLV;
        this.userID = userID;
        this.supporter = supporter;
        this.hiPoint = hiPoint;
        this.rankClass = rankClass;
    }

    public void ResetPeerID ( string peerID ) {
        this.peerID = peerID;
    }
}
