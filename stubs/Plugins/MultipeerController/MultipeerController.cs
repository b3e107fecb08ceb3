// Stand-in for the native peer-to-peer plug-in bridge of the online battle (iOS
// MultipeerConnectivity / its Android twin). It links sessions of this machine only, over
// loopback:
// - A host (BeginSession asServer) listens on a TCP port of 127.0.0.1 and, while its session is
//   available, advertises itself by a small file <temp>/multipeer-<serviceType>/<peerID>
//   holding its process id, port and display name.
// - A guest looks at those files twice a second: new ones are OnPeerAvailable, vanished ones
//   (or ones whose process is gone) OnPeerUnavailable, unless the guest is linked to that host.
// - ConnectRequest opens a TCP connection to the host and sends the guest's id and name; the host
//   gets OnReceiveRequest, ConnectAccept answers with its own and both get OnPeerConnected;
//   ConnectDeny ends the connection and the guest gets OnConnectFailed (OnPeerDisconnected if it
//   was already connected).
// - SendData sends one frame to every connected peer; it arrives whole in OnReceiveData.
// - A host's BeginSession is answered with ReceiveBTDialogResult as a device with Bluetooth on
//   answers its dialog; while a session is under way it counts in EngineLoop.OpenLinks (the
//   Player then holds game time to real time).
// Callbacks are queued by the network threads and delivered in the Update of a hidden
// DontDestroyOnLoad object, so they run on the frame loop's thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

public static class MultipeerController
{
    const byte Request = 1, Accept = 2, Deny = 3, Data = 4;

    class Link
    {
        public string peerID;
        public TcpClient client;
        public NetworkStream stream;
        public bool connected;
    }

    class Pump : MonoBehaviour
    {
        int lastBrowse;

        void Update()
        {
            Action action;
            while (events.TryDequeue(out action)) action();
            if (!asServer && delegater != null && Environment.TickCount - lastBrowse >= 500)
            {
                lastBrowse = Environment.TickCount;
                Browse();
            }
        }
    }

    static readonly ConcurrentQueue<Action> events = new ConcurrentQueue<Action>();
    static readonly Dictionary<string, string> names = new Dictionary<string, string>();
    static readonly Dictionary<string, Link> links = new Dictionary<string, Link>();
    static readonly HashSet<string> available = new HashSet<string>();
    static IMultipeerDelegater delegater;
    static bool asServer;
    static string myPeerID, myName, directory;
    static TcpListener listener;
    static int session, port;
    static Pump pump;

    /// <summary>Starts hosting (advertising) or browsing; returns the own peer id.</summary>
    public static string BeginSession(bool asServer, string displayName, string serviceType, IMultipeerDelegater delegater)
    {
        EndSession();
        if (pump == null)
        {
            var go = new GameObject("MultipeerController");
            UnityEngine.Object.DontDestroyOnLoad(go);
            pump = go.AddComponent<Pump>();
            // a host's advert goes with its process, also when the game ends without ending the session
            AppDomain.CurrentDomain.ProcessExit += (s, e) => SetSessionAvailable(false);
        }
        int id = ++session;
        MultipeerController.asServer = asServer;
        MultipeerController.delegater = delegater;
        myName = displayName;
        myPeerID = string.Format("{0}-{1}-{2}", System.Diagnostics.Process.GetCurrentProcess().Id, id, Environment.TickCount & 0xffff);
        directory = Path.Combine(Path.GetTempPath(), "multipeer-" + serviceType);
        Directory.CreateDirectory(directory);
        EngineLoop.OpenLinks++;
        if (asServer)
        {
            listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            var l = listener;
            new Thread(() => AcceptLoop(l, id)) { IsBackground = true }.Start();
            SetSessionAvailable(true);
            // The device's Bluetooth dialog (be discoverable) answers OK with its duration in seconds.
            Post(id, d => d.ReceiveBTDialogResult("300"));
        }
        Debug.Log("MultipeerController: session " + myPeerID + (asServer ? " hosting on 127.0.0.1:" + port : " browsing"));
        return myPeerID;
    }

    public static void EndSession()
    {
        if (delegater == null) return;
        session++;
        EngineLoop.OpenLinks--;
        SetSessionAvailable(false);
        if (listener != null) listener.Stop();
        listener = null;
        foreach (var link in links.Values) link.client.Close();
        links.Clear();
        available.Clear();
        names.Clear();
        delegater = null;
        Action dropped;
        while (events.TryDequeue(out dropped)) { }
    }

    /// <summary>Host only: advertise the session to browsing guests, or stop doing so.</summary>
    public static void SetSessionAvailable(bool isAvailable)
    {
        if (!asServer || delegater == null) return;
        string file = Path.Combine(directory, myPeerID);
        if (isAvailable)
            File.WriteAllText(file, System.Diagnostics.Process.GetCurrentProcess().Id + "\n" + port + "\n" + myName);
        else if (File.Exists(file))
            File.Delete(file);
    }

    public static string GetPeerName(string peerID)
    {
        string name;
        return peerID != null && names.TryGetValue(peerID, out name) ? name : null;
    }

    public static void ConnectRequest(string peerID)
    {
        string[] entry = ReadEntry(peerID);
        var link = new Link { peerID = peerID, client = new TcpClient() };
        try
        {
            link.client.Connect(IPAddress.Loopback, int.Parse(entry[1]));
        }
        catch (Exception)
        {
            // gone, or no such host
            link.client.Close();
            Post(session, d => d.OnConnectFailed(peerID));
            return;
        }
        link.stream = link.client.GetStream();
        links[peerID] = link;
        Send(link, Request, Encoding.UTF8.GetBytes(myPeerID + "\n" + myName));
        Post(session, d => d.OnPeerConnecting(peerID));
        int id = session;
        new Thread(() => ReadLoop(link, id)) { IsBackground = true }.Start();
    }

    public static void ConnectAccept(string peerID)
    {
        Link link;
        if (!links.TryGetValue(peerID, out link) || link.connected) return;
        link.connected = true;
        Send(link, Accept, Encoding.UTF8.GetBytes(myPeerID + "\n" + myName));
        Post(session, d => d.OnPeerConnected(peerID));
    }

    public static void ConnectDeny(string peerID)
    {
        Link link;
        if (!links.TryGetValue(peerID, out link)) return;
        links.Remove(peerID);
        Send(link, Deny, new byte[0]);
        link.client.Close();
    }

    /// <summary>Sends data to every connected peer.</summary>
    public static void SendData(byte[] data)
    {
        foreach (var link in new List<Link>(links.Values))
        {
            if (link.connected) Send(link, Data, data);
        }
    }

    static void Send(Link link, byte type, byte[] payload)
    {
        try
        {
            var frame = new byte[5 + payload.Length];
            frame[0] = type;
            BitConverter.GetBytes(payload.Length).CopyTo(frame, 1);
            payload.CopyTo(frame, 5);
            link.stream.Write(frame, 0, frame.Length);
        }
        catch (Exception e)
        {
            Debug.Log("MultipeerController: send to " + link.peerID + " failed: " + e.Message);
        }
    }

    static void AcceptLoop(TcpListener l, int id)
    {
        try
        {
            while (true)
            {
                var link = new Link { client = l.AcceptTcpClient() };
                link.stream = link.client.GetStream();
                new Thread(() => ReadLoop(link, id)) { IsBackground = true }.Start();
            }
        }
        catch (Exception)
        {
            // the listener was stopped
        }
    }

    static void ReadLoop(Link link, int id)
    {
        try
        {
            var header = new byte[5];
            while (ReadFully(link.stream, header))
            {
                var payload = new byte[BitConverter.ToInt32(header, 1)];
                if (!ReadFully(link.stream, payload)) break;
                byte type = header[0];
                Post(id, d => Receive(link, type, payload, d));
            }
        }
        catch (Exception)
        {
        }
        Post(id, d => Closed(link, d));
    }

    static bool ReadFully(Stream stream, byte[] buffer)
    {
        int read = 0;
        while (read < buffer.Length)
        {
            int n = stream.Read(buffer, read, buffer.Length - read);
            if (n <= 0) return false;
            read += n;
        }
        return true;
    }

    // On the frame loop's thread, like the rest below.
    static void Receive(Link link, byte type, byte[] payload, IMultipeerDelegater d)
    {
        switch (type)
        {
            case Request:
            case Accept:
                string[] idAndName = Encoding.UTF8.GetString(payload).Split(new[] { '\n' }, 2);
                link.peerID = idAndName[0];
                names[link.peerID] = idAndName[1];
                if (type == Request)
                {
                    links[link.peerID] = link;
                    d.OnReceiveRequest(link.peerID);
                }
                else
                {
                    link.connected = true;
                    d.OnPeerConnected(link.peerID);
                }
                break;
            case Deny:
                links.Remove(link.peerID);
                link.client.Close();
                break;
            case Data:
                if (link.connected) d.OnReceiveData(link.peerID, payload);
                break;
        }
    }

    static void Closed(Link link, IMultipeerDelegater d)
    {
        if (link.peerID == null) return;
        Link current;
        bool known = links.TryGetValue(link.peerID, out current) && current == link;
        if (known) links.Remove(link.peerID);
        if (link.connected)
        {
            if (known || !asServer) d.OnPeerDisconnected(link.peerID);
        }
        else if (!asServer)
        {
            d.OnConnectFailed(link.peerID);
        }
    }

    static void Post(int id, Action<IMultipeerDelegater> callback)
    {
        events.Enqueue(() =>
        {
            if (id == session && delegater != null) callback(delegater);
        });
    }

    static string[] ReadEntry(string peerID)
    {
        try
        {
            string[] entry = File.ReadAllText(Path.Combine(directory, peerID)).Split(new[] { '\n' }, 3);
            if (entry.Length == 3 && Directory.Exists("/proc/" + entry[0])) return entry;
        }
        catch (Exception)
        {
        }
        return null;
    }

    static void Browse()
    {
        var seen = new HashSet<string>();
        foreach (string file in Directory.GetFiles(directory))
        {
            string peerID = Path.GetFileName(file);
            string[] entry = ReadEntry(peerID);
            if (entry == null) continue;
            seen.Add(peerID);
            names[peerID] = entry[2];
            if (available.Add(peerID)) delegater.OnPeerAvailable(peerID);
            if (delegater == null) return;
        }
        foreach (string peerID in new List<string>(available))
        {
            // A host stops advertising once its lobby is full: one this guest joins or joined is not lost.
            if (seen.Contains(peerID) || links.ContainsKey(peerID)) continue;
            available.Remove(peerID);
            delegater.OnPeerUnavailable(peerID);
            if (delegater == null) return;
        }
    }
}
