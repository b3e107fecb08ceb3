// Stand-in for the callback interface of the native peer-to-peer plug-in (iOS
// MultipeerConnectivity / its Android twin) used by the online battle; SessionController
// implements it and MultipeerController calls it on the frame loop's thread.
public interface IMultipeerDelegater
{
    void OnPeerAvailable(string peerID);
    void OnReceiveRequest(string peerID);
    void OnConnectFailed(string peerID);
    void OnPeerConnecting(string peerID);
    void OnPeerUnavailable(string peerID);
    void OnPeerDisconnected(string peerID);
    void OnPeerConnected(string peerID);
    void OnReceiveData(string peerID, byte[] data);
    /// <summary>Result of the device's Bluetooth dialog on hosting (greater than 0: OK).</summary>
    void ReceiveBTDialogResult(string resultCode);
}
