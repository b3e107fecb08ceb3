/*
 * Host-side waiting room for a group run, with up to four runner slots. SetUser places joining
 * players and toggles the start button, and ResetUser closes the gap when a player leaves by
 * shifting later slots down. PlayerUpdate keeps costumes in step with PlayersManager. A 40-second
 * timer ends the session unless a second runner arrives first.
 */
using System;
using System.Linq;
using UnityEngine;


public class HostMatching : DialogBase
{
    public RunnerList[] runnerList;
    public GameObject startBtn;
    public GameObject label;
    public bool asServer;

    private int maxUserCount = 2;
    /// <summary>
    /// A slot counts as occupied when its peerID is not empty.
    /// </summary>
    private int userCount
    {
        get
        {
            return runnerList.Count(r => !r.peerID.Equals(string.Empty));
        }
    }

    private bool timerEnabled = true;
    private SessionSceneController scene;
    private float sessionTimer;
    private float sessionDuration = 40;

    protected override void Awake()
    {
        // Only the first two slot objects stay visible.
        this.transform.FindChild("SessionUserList3").gameObject.SetActive(false);
        this.transform.FindChild("SessionUserList4").gameObject.SetActive(false);

        UILabel waitingForRunner = this.transform.FindChild("Label").GetComponent<UILabel> ();
        waitingForRunner.text = L10n.Get ("ランナーがあつまるまでまってね");
    }

    protected override void Start()
    {
        UIEventListener.Get (startBtn).onClick = pushStartBtn;
        scene = GameObject.Find ("SessionSceneController").GetComponent<SessionSceneController> ();
    }

    private void pushStartBtn (GameObject go)
    {
        AudioUtil.PlayVoice ("friend_session_start");
        label.SetActive (false);
        scene.pushStartBtn ();
    }

    public void SetUser(int id, int cosplayID, int level, string name, string peerID)
    {
        if (id<0 || id >= runnerList.Length) {
            return;
        }

        if (userCount >= 4) {
            return;
        }

        // If the requested slot is taken, the runner goes to the first empty slot instead; when no
        // slot is free, the call does nothing.
        RunnerList user;
        if (!runnerList[id].peerID.Equals(string.Empty)) {
            user = runnerList.Find(r => r.peerID.Equals(string.Empty));
        } else {
            user = runnerList[id];
        }

        if (user == null) {
            return;
        }
        user.SetStatus(id, cosplayID, level, name, peerID);
        // Once two runners are present, the timeout in Update can no longer fire.
        if (userCount >= 2) {
            timerEnabled = false;
        }

        BoxCollider col = user.gameObject.GetComponent<BoxCollider>();

        // The filled slot gets a clickable collider of 820 by 100, while the collider of every
        // empty slot is shrunk to zero.
        col.size = new Vector3(820, 100, 0);

        var list = runnerList.Where(r => r.peerID.Equals(string.Empty));

        foreach(var r in list) {
            GameObject obj = r.gameObject;

            BoxCollider subCol = obj.GetComponent<BoxCollider>();

            subCol.size = new Vector3(0, 0, 0);
        }

        // Only the server sees the start button, and only with at least two runners; everyone else
        // has it hidden.
        if (asServer && userCount > 1) {
            label.SetActive (false);
            startBtn.SetActive (true);
        } else if (!asServer || userCount < 2) {
            startBtn.SetActive (false);
            if (userCount >= maxUserCount) {
                label.SetActive (false);
            }
        }
    }

    public void ResetUser(string peerID)
    {
        int maxSlot = 4;
        var playerList = PlayersManager.instance;
        int n;
        // Slot 0 is never searched, so only slots 1 to 3 can be released here.
        for (int i = 1; i < maxSlot; i++) {
            if (runnerList[i].peerID.Equals(peerID)) {
                //ローカルデータを確認
                runnerList[i].ReSet();
                // Moves each later occupied slot up by one. Example: with A, B, C and D in slots 0
                // to 3, when B leaves, slot 1 is reset. C is then re-added at slot 1 and slot 2
                // reset, and D goes to slot 2 and slot 3 is reset.
                for (n = i+1; n < maxSlot; n++) {
                    RunnerList data = runnerList[n];
                    if (!data.peerID.Equals(string.Empty)) {
                        SetUser(n-1, data.cosplayID, data.lv, data.userName, data.peerID);
                        //プレイヤーリストにいなかったらスキップ
                        if (!playerList.playersStatus.ContainsKey(data.peerID)) {
                            data.ReSet();
                        } else {
                            //プレイヤーリストのスロットも更新
                            playerList.playersStatus[data.peerID].slot = (byte)n;
                            //自分だったら次情報を保存しておく
                            if (playerList.myStatus.peerID.Equals(data.peerID)) {
                                playerList.myStatus.slot = (byte)n;
                            }
                            //最後尾をリセット
                            data.ReSet();
                        }
                    }
                }
                break;
            }
        }
    }

    protected override void Update() {
        if (timerEnabled) {
            sessionTimer += Time.deltaTime;
            // Reached only if fewer than two runners joined within sessionDuration seconds.
            if (sessionTimer >= sessionDuration) {
                timerEnabled = false;
                SessionSceneController scene = GameObject.Find ("SessionSceneController").GetComponent<SessionSceneController>();
                scene.switchTouchBtn (false);
                scene.EndSession ();
                scene.SessionFailedMessage ();
            }
        }
    }

    public override void Close(GameObject go)
	{
		base.Close(go);
	}

    public override void CloseWindow()
    {
        AudioUtil.PlaySingleVoice ("say_close");
        scene.switchTouchBtn (false);
        scene.EndSession();

        base.CloseWindow();
    }

    public void PlayerUpdate()
    {
        var playersManager = PlayersManager.instance;

        // A costume is changed only for occupied slots whose peer is still in PlayersManager and
        // whose cosplayID differs.
        foreach (var user in runnerList) {
            if (user.peerID.Equals(String.Empty)) {
                continue;
            }

            if (!playersManager.playersStatus.ContainsKey(user.peerID)) {
                continue;
            }

            if (playersManager.playersStatus[user.peerID].cosplayID == user.cosplayID) {
                continue;
            }

            user.ChangeCosplay(playersManager.playersStatus[user.peerID].cosplayID);
        }
    }
}
