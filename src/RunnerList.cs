/*
 * One lobby slot in a session player list. It shows a player's icon, name and level, or an
 * animated waiting indicator while the slot is empty. SetStatus fills the slot and hides the
 * indicator when the id is above zero. ReSet empties it and restores the level label position
 * saved in Awake. Update bounces the indicator's sprites while the indicator is active. pushList
 * opens a RunnerInfoDetail dialog for the player in slot id + 1, skipping empty slots and the
 * local player.
 */
using UnityEngine;

public class RunnerList : MonoBehaviour {

    public UISprite icon;
    public UILabel nameLabel;
    public AtlasNumber level;
    public GameObject waiting;


    [HideInInspector]
    public int cosplayID;

    public int lv;
    public string userName = string.Empty;
    public string peerID = string.Empty;

    Vector3 levelPosOrigin = Vector3.zero;

    private int id;
    private int animationCount;
    private float animationTimer;

    void Awake ()
    {
        // Saved so ReSet can undo the offsets that SetStatus adds to the level label.
        levelPosOrigin = this.level.gameObject.transform.localPosition;
    }

    /*
     * Use this for initialization.
     */
    void Start () {
	
	}

    /*
     * Set Status.
     */
    public void SetStatus(int id, int cosplayID, int level, string name, string peerID)
    {
        this.id = id;
        this.cosplayID = cosplayID;
        this.lv = level;
        this.userName = name;
        this.peerID = peerID;

        AtlasChangeCosplay.DrawCosplayId
            (icon.gameObject
            , cosplayID
            , AtlasChangeCosplay.TYPE.Icon);

        this.nameLabel.text = name;
        this.level.number = level;

        if (id > 0 && this.waiting != null)
            this.waiting.SetActive(false);
        
        this.icon.gameObject.SetActive(true);

        // The shifts are relative to the current position, so ReSet must run between fills.
        // Otherwise level 5 set twice moves the label 60 left instead of 30. Level 100 or more is
        // not shifted.
        if (level < 10)
        {
            Vector3 pos = this.level.gameObject.transform.localPosition;
            pos.x -= 30;
            this.level.gameObject.transform.localPosition = pos;
        }
        else if (level >= 10 && level < 100)
        {
            Vector3 pos = this.level.gameObject.transform.localPosition;
            pos.x -= 15;
            this.level.gameObject.transform.localPosition = pos;
        }
    }

    /*
     * 読み込んだ、プレイヤーのリストをクリックした場合
     */
    public void pushList()
    {
		/**
		 * 読み込んだ、プレイヤーのリストをクリックした場合
		 * 読み込んだプレイヤーのスロットに入れられたプレイヤーの情報を表示する。
		 */
		SessionController controller = GameObject.Find("SessionController").GetComponent<SessionController> ();
		// Lobby slots are numbered from one and id from zero, so id 0 reads slot 1.
		PeerInfo pin = controller.lobbyMember.Find(p => p.Value.slot == id + 1).Value;
		if (pin == null) {
			return;
		}
		PlayersManager playersManager = PlayersManager.instance;
        StatusInfo sin = playersManager.playersStatus.Find(s => s.Value.slot == id + 1).Value;
		if (sin == null) {
			return;
		}
		// Clicking the local player's own slot opens nothing.
		if (playersManager.myStatus.peerID.Equals (sin.peerID)) {
			return;
		}
        // The detail dialog is opened under this slot's great-grandparent object.
        GameObject go = DialogController.Open(this.transform.parent.parent.parent.gameObject, "Session/RunnerInfoDetail", false);
        go.name = "RunnerDetailPanel";
        var infoDet = go.transform.FindChild(DialogBase.childName).GetComponent<RunnerInfoDetail>();
        if (infoDet == null)
        {
            return;
        }
        infoDet.SetData(sin.userID, pin.level, sin.cosplayID, sin.cosplayLV, pin.displayName, sin.supporter.character_id, sin.supporter.lv, sin.hiPoint, sin.rankClass);
    }

    public void ChangeCosplay(int cosplayID)
    {
        this.cosplayID = cosplayID;

        AtlasChangeCosplay.DrawCosplayId
            (icon.gameObject
            , cosplayID
            , AtlasChangeCosplay.TYPE.Icon);
    }

    /*
     * 初期化
     */
    public void ReSet()
    {
        this.waiting.SetActive(true);
        this.icon.gameObject.SetActive(false);
        this.level.gameObject.transform.localPosition = levelPosOrigin;

        this.id = 0;
        this.cosplayID = 0;
        this.lv = 0;
        this.userName = string.Empty;
        this.peerID = string.Empty;
    }

    // Update is called once per frame
    void Update () 
    {
        // The waiting animation runs only while the indicator is active, that is, after ReSet and
        // before an id above zero is set.
        if (this.waiting != null)
            if (this.waiting.activeSelf)
                SessionAnimation();
    }

    private void SessionAnimation()
    {
        this.animationTimer += Time.deltaTime;

        // The animation advances one step every 0.2 seconds.
        if (this.animationTimer < 0.2f) 
			return;
        
		for (int i = 0, max = this.waiting.transform.childCount; i < max; i++)
		{
            var child = this.waiting.transform.GetChild(i);
		    var pos = child.localPosition;
            // The child named for the current step is lifted to y 8, and any child above 0 is
            // lowered back, so one sprite is raised at a time.
            if (child.name.Equals("Sprite_" + this.animationCount))
		    {
                pos.y = 8f;
            }
            else if (pos.y > 0)
            {
                pos.y = 0f;
            }
            child.localPosition = pos;
		}

        // The step count cycles 0 to 6, so children Sprite_0 to Sprite_6 take turns.
        this.animationCount = (this.animationCount + 1 >= 7) ? 0 : this.animationCount + 1;
        this.animationTimer = 0f;
    }
}
