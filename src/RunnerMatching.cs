/*
 * Client-side search for group-run hosts. SetServerList adds one row per discovered host, skipping
 * repeats and the player's own user ID, and swaps in the new peer when a known user reappears
 * under a different peer ID. Reload and RemoveHost restart or prune the search, and
 * StartSessionAnimate swaps the search animation for the connecting one. Update closes the window
 * with a not-found message once 40 seconds pass without a host. Both animations share animateTimer
 * and animateCount.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RunnerMatching : DialogBase {

    public UIGrid grid;
    public Transform JustaMoment;
    public GameObject Searching;
    public UIButton reloadBtn;

    private float animateTimer;
    private int animateCount;
    private bool sessionTimerEnabled;
    private float sessionTimer;
    private bool connectTimerEnabled;
    private bool sessionDisCon = false;
    /// <summary>
    /// Known hosts, at most one per user ID, kept in step with the rows under grid.
    /// </summary>
    private List<PeerInfo> availableServerList = new List<PeerInfo>();
    private float sessionDuration = 40;

    protected override void Start()
    {
        sessionDisCon = false;
        animateTimer = 0;
        sessionTimerEnabled = true;
        JustaMoment.gameObject.SetActive(false);
    }

    public void SetServerList(PeerInfo server)
    {
        // A peer ID that is already listed is ignored.
        if (availableServerList.Find(s => s.peerID.Equals(server.peerID)) != null) {
            return;
        }

        if (server.userID.Equals(GameData.userData.GetString(Api.Key.UserID))) {
            return;
        }

        // The first accepted host stops the search timeout and the search animation, and enables
        // reloading.
        if (sessionTimerEnabled) {
            sessionTimerEnabled = false;
        }

        if (Searching.activeSelf == true) {
            Searching.SetActive(false);
        }

        if (reloadBtn.isEnabled == false) {
            reloadBtn.isEnabled = true;
        }

        // For the same user under a new peer ID, only the existing row and list entry are updated;
        // no new row is created.
        if (availableServerList.Find(s => s.userID.Equals(server.userID)) != null) {
            this.ChangeHostPeer(server);
            return;
        }

        availableServerList.Add(server);
        var prefab = Resources.Load<GameObject>("Prefabs/Dialog/Session/RunnerUserList");
        var user = Instantiate(prefab);
        RunnerUserList script = user.transform.GetComponent<RunnerUserList>();
        script.SetData(server.userID, server.peerID, server.cosplayID,
            server.level, server.displayName);

        user.transform.parent = grid.transform;
        user.name = string.Format ("Host{0}", Time.timeSinceLevelLoad);
        user.transform.localScale = new Vector3 (1, 1, 1);

        grid.Reposition();
    }

    public void Reload()
    {
        AudioPlayer.PlaySE ("Select");
        this.clearPanel();
        JustaMoment.gameObject.SetActive(false);
        this.sessionTimer = 0;
        this.sessionTimerEnabled = true;
        Searching.SetActive(true);
        // Reload stays disabled until SetServerList accepts a host.
        reloadBtn.isEnabled = false;

        SessionSceneController scene = GameObject.Find ("SessionSceneController").GetComponent<SessionSceneController>();
        scene.ReloadHostList();
    }

    private void clearPanel()
    {
        int num = grid.transform.childCount;
        for(int i=0; i<num; i++){
            // Destroy is deferred until the end of the frame, so taking the child count once
            // before the loop keeps every index valid.
            Destroy (grid.transform.GetChild (i).gameObject);
        }
        availableServerList.Clear ();
    }

    public void RemoveHost(string peerID)
    {
        // Breaks right after Remove, because continuing the foreach over a modified list would
        // throw.
        foreach (var host in availableServerList) {
            if (host.peerID == peerID) {
                availableServerList.Remove(host);
                var hostList = grid.transform.GetComponentsInChildren<RunnerUserList>();
                foreach (var l in hostList) {
                    if (l.peerID == peerID) {
                        Destroy(l.gameObject);
                        break;
                    }
                }
                break;
            }
        }
        // When the last host disappears, the whole search restarts through Reload.
        if (availableServerList.Count > 0) {
            grid.Reposition();
        } else {
            this.Reload();
        }
    }

    private void ChangeHostPeer(PeerInfo server)
    {
        var hostList = grid.transform.GetComponentsInChildren<RunnerUserList>();
        foreach (var host in hostList) {
            if (host.userID.Equals(server.userID)) {
                host.ChangePeerID (server.peerID);
                break;
            }
        }
        // Drops the old entry for this user and appends the new peer info, so the list keeps one
        // entry per user.
        availableServerList.Remove(availableServerList.Find(s => s.userID.Equals(server.userID)));
        availableServerList.Add(server);

        return;
    }

    private void ConnectAnimation()
    {
        animateTimer += Time.deltaTime;
        // Steps every 0.2 s. The child named Sprite_ plus animateCount is raised to y 130, and any
        // other child above 100 drops back to 100. animateCount cycles from 0 to 5; with a count
        // of 2, Sprite_2 rises and the count becomes 3.
        if (animateTimer < .2) {
            return;
        }
        for (int i=0; i<JustaMoment.childCount; i++) {
            Transform spr = JustaMoment.GetChild(i);
            Vector3 sprPosition = spr.localPosition;
            if (spr.name.Equals (string.Format("Sprite_{0}", animateCount))) {
                sprPosition.y = 130;
            } else if (sprPosition.y > 100) {
                sprPosition.y = 100;
            }
            JustaMoment.GetChild(i).localPosition = sprPosition;
        }

        animateCount = (animateCount+1)%6;
        animateTimer = 0;
    }

    private void SessionAnimation()
    {
        animateTimer += Time.deltaTime;
        if (animateTimer < .2) {
            return;
        }
        for (int i=0; i<Searching.transform.childCount; i++) {
            Transform spr = Searching.transform.GetChild(i);
            Vector3 sprPosition = spr.localPosition;
            // Same wave as ConnectAnimation, applied to the Searching sprites, raising them to y
            // 30 and resetting them to 0.
            if (spr.name.Equals (string.Format("Sprite_{0}", animateCount))) {
                sprPosition.y = 30;
            } else if (sprPosition.y > 0) {
                sprPosition.y = 0;
            }
            Searching.transform.GetChild(i).localPosition = sprPosition;
        }

        animateCount = (animateCount+1)%6;
        animateTimer = 0;
    }

    public void StartSessionAnimate()
    {
        this.clearPanel();
        // Clears the host rows and stops the search timeout so that only the connecting animation
        // runs.
        JustaMoment.gameObject.SetActive(true);
        sessionTimerEnabled = false;
        connectTimerEnabled = true;
    }

    protected override void Update() {
        if (connectTimerEnabled) {
            this.ConnectAnimation();
        }
        if (sessionTimerEnabled) {
            sessionTimer += Time.deltaTime;
            this.SessionAnimation();
            // No host was accepted within sessionDuration seconds. A disconnect dialog opens under
            // the grandparent with a not-found message, and sessionDisCon makes CloseWindow play
            // the error sound.
            if (sessionDuration < sessionTimer) {
                GameObject dialog = DialogController.Open(this.transform.parent.parent.gameObject,
                                                          "Battle/Error/SessionDisconnect", false);
                SessionDisConnect script = dialog.transform.FindChild(childName).GetComponent<SessionDisConnect>();
                sessionDisCon = true;
                script.ChangeMessage(L10n.Get ("リーダーがみつかりませんでした\nもう一度さがすか、リーダーになろう！\n\n※いっしょにあそぶ人が近くにいないと\nみんなでランはできません"));
                script.ChangeText2Flg(false);
                this.CloseWindow();
            }
        }
    }

    public override void Close(GameObject go)
    {
        base.Close(go);
    }

    public override void CloseWindow()
    {
        // sessionDisCon is cleared here so that a later close plays the normal voice.
        if (sessionDisCon) {
            sessionDisCon = false;
            AudioPlayer.PlaySingleSE("Error");
        } else {
            AudioUtil.PlaySingleVoice ("say_close");
        }
        // Closing always ends the session and turns the scene's touch button off, however it was
        // reached.
        availableServerList.Clear ();
        SessionSceneController scene = GameObject.Find ("SessionSceneController").GetComponent<SessionSceneController>();
        scene.switchTouchBtn (false);
        scene.EndSession();

        base.CloseWindow();
    }
}
