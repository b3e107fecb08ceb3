/*
 * Shows another player's profile dialog: level, nickname, high score, league class, dressed
 * character and supporter characters, with either a friend request or a friend removal button
 * depending on the stored friend list. SetData picks a PlayerFactory and SupporterFactory, stores
 * the fields and calls Draw, which fills the labels and starts the asynchronous character loads
 * through SetCosplay and SetSupporter. Close, Apply and Delete share the isExec flag, so after one
 * of them starts the others are ignored until a request coroutine clears the flag. StatusRequest
 * and StatusRemove call the friend API, refresh the stored friend info and close the dialog.
 * OnDisable asks the factories to cancel the loads this dialog started.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RunnerInfoDetail : DialogBase
{
    /// <summary>
    /// Sent as the only element of user_ids in both friend requests, and compared as text with each
    /// friend's user_id in Draw.
    /// </summary>
    public string userId = "0";
    private string nickName = string.Empty;
    private string rankClass = string.Empty;

    /// <summary>
    /// Run by Close just before the dialog hides, and handed to the result dialog after a friend
    /// request.
    /// </summary>
    public ClickReload clickReload;
    private GameObject bg;
    private GameObject buttonClose;
    private GameObject buttonApply;
    private GameObject buttonDelete;

    public GameObject playerObject { get; private set; }
    public GameObject supporterObject { get; private set; }

    private PlayerFactory playerFactory;
    private SupporterFactory supporterFactory;
    /// <summary>
    /// One slot per supporter character id, filled only when that id's asynchronous load completes,
    /// so slots can stay null; SetDisabled checks each one for null.
    /// </summary>
    private GameObject[] supporterObjectList;

    /// <summary>
    /// Set by the first of Close, Apply or Delete. Only the request coroutines clear it, and only
    /// on their success path, so Close leaves it set for good.
    /// </summary>
    private bool isExec = false;

    private int level = 0;
    private int cosplayID;
    private int cosplayLv;
    private int supporterID;
    private int supporterLv;
    private long hiPoint;

    /// <summary>
    /// Host for the factories outside the session scene. It is found by the name SessionData or
    /// created with it, so later dialogs reuse the same object.
    /// </summary>
    private GameObject anotherGo;

    protected override void Awake()
    {
        this.bg = this.transform.FindChild("BG").gameObject;
        this.buttonClose = this.bg.transform.FindChild("ButtonClose").gameObject;
        this.buttonApply = this.bg.transform.FindChild("ButtonApply").gameObject;
        this.buttonDelete = this.bg.transform.FindChild("ButtonDelete").gameObject;

        this.supporterObject = new GameObject("Otomo");
        this.supporterObject.transform.parent = this.bg.transform;
    }

    /// <summary>
    /// OnDisable can run before SetData, so both factories are null-checked. Only supporterID is
    /// stored, so the supporter ids are looked up again from the supporter_base row. If that row or
    /// its id list is missing, no supporter load is cancelled.
    /// </summary>
    private void OnDisable()
    {
        if (this.playerFactory != null)
        {
            this.playerFactory.Cancel(cosplayID);
        }
        if (this.supporterFactory != null)
        {
            var list_base = GameData.masterData.GetList("supporter_base");
            // int.Parse runs on every row checked, so a row whose character_id is not an integer
            // throws here.
            var supporter_base = list_base.Find(s => int.Parse(s["character_id"]) == supporterID);
            if (supporter_base != null)
            {
                SupporterBase supporterBase = (SupporterBase)supporter_base;
                var characterIds = supporterBase.SupporterIdList();
                if (characterIds != null)
                {
                    for (var i = 0; i < characterIds.Length; i++)
                    {
                        this.supporterFactory.Cancel(characterIds[i]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Must run before anything uses the factories, because Draw starts loads through them. hiPoint
    /// is parsed with long.Parse, so a non-numeric string throws before Draw. rankClass stays a
    /// string and is later matched against league ids as text.
    /// </summary>
    public void SetData(string userId, int lv, int cosplayID, int cosplayLv, string name, int supporterID, int supporterLv, string hiPoint, string rankClass)
    {
        // In the session scene the factories come from its controller object. Elsewhere they are
        // added only if missing to a SessionData object, so repeated calls keep one factory of
        // each kind.
        if (GameObject.Find("SessionSceneController") != null)
        {
            GameObject go = GameObject.Find("SessionSceneController").gameObject;
            this.playerFactory = go.GetComponent<PlayerFactory>();
            this.supporterFactory = go.GetComponent<SupporterFactory>();
        }
        else
        {
            if (GameObject.Find("SessionData") == null)
            {
                this.anotherGo = new GameObject("SessionData");
            }
            else
            {
                this.anotherGo = GameObject.Find("SessionData").gameObject;
            }
            if (!this.anotherGo.GetComponent<PlayerFactory>())
            {
                this.anotherGo.AddComponent<PlayerFactory>();
            }
            if (!this.anotherGo.GetComponent<SupporterFactory>())
            {
                this.anotherGo.AddComponent<SupporterFactory>();
            }
            this.playerFactory = anotherGo.GetComponent<PlayerFactory>();
            this.supporterFactory = anotherGo.GetComponent<SupporterFactory>();
        }

        this.userId = userId;
        this.level = lv;
        this.cosplayID = cosplayID;
        this.cosplayLv = cosplayLv;
        this.nickName = name;
        this.supporterID = supporterID;
        this.supporterLv = supporterLv;
        this.hiPoint = long.Parse(hiPoint);
        this.rankClass = rankClass;
        this.Draw();
    }

    private void Draw()
    {
        GameObject levelGo = this.bg.transform.FindChild("RankBG/LabelLevel").gameObject;
        levelGo.GetComponent<AtlasNumber>().number = this.level;
        // Example: level 7 moves the label to x -25 and level 42 to x -12.5. Level 100 or more
        // keeps the label's existing position.
        if (this.level < 10)
        {
            levelGo.transform.localPosition = new Vector3(-25.0f, 0f, 0f);
        }
        else if (this.level < 100)
        {
            levelGo.transform.localPosition = new Vector3(-12.5f, 0f, 0f);
        }

        var nickNameLabel = this.bg.transform.FindChild("Nickname").GetComponent<UILabel>();
        nickNameLabel.text = this.nickName;

        var hiPointGo = this.bg.transform.FindChild("HighScore").gameObject;
        hiPointGo.SetActive(true);
        var hiPointLabel = this.bg.transform.FindChild("HighScore/HighPoint").GetComponent<UILabel>();
        hiPointLabel.gameObject.SetActive(true);
        // Formats with group separators; for example, 1234567 becomes 1,234,567 under a culture
        // that groups with commas.
        hiPointLabel.text = string.Format("{0:#,0}", this.hiPoint);

        var league = this.bg.transform.FindChild("League").gameObject;
        var TypeIcon = this.bg.transform.FindChild("Class").gameObject;
        var className = this.bg.transform.FindChild("ClassName").gameObject;
        // When the league flag is set but no league_base row matches, the league objects keep
        // whatever active state they already had.
        if (GameData.userData.GetBool(Api.Key.IsUserLeague))
        {
            var list_base = GameData.masterData.GetList("league_base");
            // The row id is converted to text before comparing, so an id of 3 matches a rankClass
            // of "3".
            var league_base = (LeagueBase)list_base.Find(d => ((object)d["id"]).ToString() == this.rankClass);
            if (league_base != null)
            {
                league.SetActive(true);
                TypeIcon.SetActive(true);
                className.SetActive(true);
                TypeIcon.GetComponent<UISprite>().spriteName = league_base.IcoName;
                className.GetComponent<UILabel>().text = league_base.name;
            }
        }
        else
        {
            league.SetActive(false);
            TypeIcon.SetActive(false);
            className.SetActive(false);
        }

        // プレイヤー表示
        this.SetCosplay();

        // サポーター表示
        this.SetSupporter();

        // Only one of the two buttons is activated: Delete for a player already in the friend
        // list, Apply otherwise.
        var friends = GameData.userData.GetFriendList(Api.Key.Friend);
        var friendsInfo = friends.Find(d => d["user_id"].ToString().Equals(userId));
        if (friendsInfo != null)
        {
            this.buttonDelete.SetActive(true);
            UIEventListener.Get(this.buttonDelete).onClick = Delete;
        }
        else
        {
            this.buttonApply.SetActive(true);
            UIEventListener.Get(this.buttonApply).onClick = Apply;
        }
        
        UIEventListener.Get(this.buttonClose).onClick = Close;
        // The background is activated last, after every label, button and load request has been
        // set up.
        this.bg.SetActive(true);
    }

    private void NotFoundClose()
    {
        Close(this.gameObject);
    }

    /// <summary>
    /// Starts the dressed-character load and, without waiting for it, fills the level, name and
    /// rarity labels from the cosplay_base row whose card_id equals cosplayID. When the load
    /// succeeds, the callback destroys any earlier character. It puts the new one on layer 17 under
    /// the background at (80, -120) with scale 27. The error callback does nothing.
    /// </summary>
    private void SetCosplay()
    {
        this.playerFactory.CreateMenuAsync(cosplayID,
            (GameObject prefabs) =>
            {
                if (this.playerObject != null)
                {
                    Destroy(this.playerObject);
                }
                this.playerObject = prefabs;
                this.playerObject.transform.FindChild("SpriteBase/Sprite").gameObject.layer = 17;
                this.playerObject.transform.parent = this.bg.transform;
                this.playerObject.transform.localPosition = new Vector3(80, -120, 0);
                this.playerObject.transform.localScale = new Vector3(27, 27, 0);
            },
            (string errorMessage) =>
            {
            });

        var list_base = GameData.masterData.GetList("cosplay_base");
        var cosplayBase = (CosplayBase)list_base.Find(s => int.Parse(s["card_id"]) == cosplayID);

        var cosplayLevelLabel = this.bg.transform.FindChild("LabelCharaLevel").GetComponent<UILabel>();
        var cosplayNameLabel = this.bg.transform.FindChild("LabelCharaName").GetComponent<UILabel>();
        var raritySprite = this.bg.transform.FindChild("RareBadge").GetComponent<UISprite>();

        cosplayLevelLabel.text = L10n.Format("Lv.{0}", cosplayLv);
        cosplayNameLabel.text = cosplayBase.name;
        // Example: a rare value of 4 selects the sprite "rare_4star".
        raritySprite.spriteName = string.Format("rare_{0}star", cosplayBase.rare);
    }

    /// <summary>
    /// Destroys the characters from any earlier call before laying out new ones. A supporterID of
    /// zero or less means no supporter, so both labels are cleared and nothing loads.
    /// </summary>
    private void SetSupporter()
    {
        if (this.supporterObjectList != null && this.supporterObjectList.Length > 0)
        {
            for (int i = 0; i < this.supporterObjectList.Length; i++)
            {
                Destroy(this.supporterObjectList[i]);
                this.supporterObjectList[i] = null;
            }
        }

        var supporterLevelLabel = this.bg.transform.FindChild("LabelOtomoLevel").GetComponent<UILabel>();
        var supporterNamelabel = this.bg.transform.FindChild("LabelOtomoName").GetComponent<UILabel>();
        if (this.supporterID <= 0)
        {
            supporterLevelLabel.text = string.Empty;
            supporterNamelabel.text = string.Empty;
            return;
        }

        var list_base = GameData.masterData.GetList("supporter_base");
        var supporter_base = (SupporterBase)list_base.Find(s => int.Parse(s["character_id"]) == supporterID);

        var characterIds = supporter_base.SupporterIdList();
        // After reversing, the last id in the list is drawn leftmost.
        System.Array.Reverse(characterIds);

        // Layout by count: one character at x -90. Two at -100 and -30. Three at -120, -65 and -10
        // with the narrower 55 spacing. Four at -120, -65, -10 and 45.
        int listStartX = -90;
        int listInterval = 70;
        if (characterIds.Length > 1) listStartX = -100;
        if (characterIds.Length > 2)
        {
            listStartX = -120;
            listInterval = 55;
        }
        this.supporterObjectList = new GameObject[characterIds.Length];
        for (int i = 0, max = characterIds.Length; i < max; i++)
        {
            var id = characterIds[i];
            var posX = listStartX + listInterval * i;
            // A for loop shares one variable across iterations, so the index is copied here; each
            // callback then writes its own slot instead of the final value of i. posX is likewise
            // declared per iteration.
            var arrayIndex = i;
            this.supporterFactory.CreateMenuAsync(id,
                (GameObject prefabs) =>
                {
                    // Unlike the dressed character, the layer is set on the loaded root object,
                    // and its y of -90 sits above the character's -120.
                    prefabs.layer = 17;
                    prefabs.transform.parent = this.bg.transform;
                    prefabs.transform.localScale = new Vector3(27, 27, 0);
                    prefabs.transform.localPosition = new Vector3(posX, -90, 0);

                    this.supporterObjectList[arrayIndex] = prefabs;
                },
                (string errorMessage) =>
                {
                });
        }

        supporterLevelLabel.text = L10n.Format("Lv.{0}", supporterLv);
        supporterNamelabel.text = supporter_base.imgCharaNameAll;
    }

    /// <summary>
    /// Hides rather than destroys the loaded characters, skipping slots whose load has not finished
    /// yet.
    /// </summary>
    private void SetDisabled()
    {
        if (this.playerObject != null)
        {
            this.playerObject.SetActive(false);
        }
        if (this.supporterObjectList != null && this.supporterObjectList.Length > 0)
        {
            foreach (var supporter in this.supporterObjectList)
            {
                if (supporter != null)
                {
                    supporter.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Order: clickReload runs first, then the characters are hidden, then the base dialog closes.
    /// </summary>
    public override void Close(GameObject go)
    {
        if (!this.isExec)
        {
            this.isExec = true;
            if (this.clickReload != null)
            {
                this.clickReload();
            }
            this.SetDisabled();
            base.Close(go);
        }
    }

    /// <summary>
    /// Characters are hidden at once. isExec stays set until StatusRequest succeeds.
    /// </summary>
    public void Apply(GameObject go)
    {
        if (!this.isExec)
        {
            this.isExec = true;
            this.SetDisabled();
            StartCoroutine("StatusRequest");
        }
    }

    /// <summary>
    /// Unlike Apply, this does not hide the characters here; StatusRemove hides them after its
    /// requests finish.
    /// </summary>
    public void Delete(GameObject go)
    {
        if (!this.isExec)
        {
            this.isExec = true;
            StartCoroutine("StatusRemove");
        }
    }

    enum ResultStatus
    {
        Friend = 1,
        New = 2,
        NotFound = 9
    }

    /// <summary>
    /// Sends the friend request and opens the FriendList/Result dialog under PanelDialog(Clone). If
    /// Open returns null, it falls back to BattleTotalResult. It then reloads the full friend list.
    /// Any request error loads the Title scene instead.
    /// </summary>
    private IEnumerator StatusRequest()
    {
        var dataSet = new Dictionary<string, object>();
        var user_ids = new List<object>();
        user_ids.Add(this.userId);
        dataSet["user_ids"] = user_ids;

        var req = RequestController.Create(Api.RequestApi.FriendRequest, dataSet);
        req.errorDialogParent = this.gameObject;
        yield return StartCoroutine(req.SendRequest());

        if (req.error)
        {
            SceneLoader.LoadLevel("Title", false);
            yield break;
        }

        var dailog = DialogController.Open(GameObject.Find("PanelDialog(Clone)"), "FriendList/Result", false);
        if (dailog == null)
        {
            dailog = DialogController.Open(GameObject.Find("BattleTotalResult"), "FriendList/Result", false);
        }
        // The child is renamed and then found again by the new name, so fr is that same child
        // object.
        dailog.transform.FindChild(DialogBase.childName).name = "ApplyDialogChild";
        var fr = dailog.transform.FindChild("ApplyDialogChild").GetComponent<FriendResult>();

        fr.ResultStatusKey = FriendResult.ResultStatus.Apply;
        fr.clickReload = this.clickReload;

        // resultDetails is set only when the response includes user_details.
        if (req.apiResult.ContainsKey("user_details"))
            fr.resultDetails = req.apiResult["user_details"] as List<object>;

        // フレンド全件取得
        req = RequestController.Create(Api.RequestApi.FriendInquiry);
        req.errorDialogParent = this.gameObject;
        yield return StartCoroutine(req.SendRequest());

        if (req.error)
        {
            SceneLoader.LoadLevel("Title", false);
            yield break;
        }
        GameData.userData.SetFriendInfo(req.apiResult);

        this.isExec = false;
        fr.Draw();

        // base.Close skips this class's Close override, so clickReload is not run here; the result
        // dialog received it instead.
        base.Close(this.gameObject);
        yield return 0;
    }

    /// <summary>
    /// Sends a remove update for this user, then reloads the friend list. Only the reload's error
    /// result decides whether to go to the Title scene.
    /// </summary>
    private IEnumerator StatusRemove()
    {
        var dataSet = new Dictionary<string, object>();
        dataSet["type"] = "remove";
        var user_ids = new List<object>();
        user_ids.Add(this.userId);
        dataSet["user_ids"] = user_ids;

        var req = RequestController.Create(Api.RequestApi.FriendUpdate, dataSet);
        req.errorDialogParent = this.gameObject;
        yield return StartCoroutine(req.SendRequest());

        req = RequestController.Create(Api.RequestApi.FriendInquiry);
        req.errorDialogParent = this.gameObject;
        yield return StartCoroutine(req.SendRequest());

        if (req.error)
        {
            SceneLoader.LoadLevel("Title", false);
            yield break;
        }
        GameData.userData.SetFriendInfo(req.apiResult);

        // Clearing isExec first lets the Close guard pass, so Close runs clickReload and the base
        // close.
        this.isExec = false;
        this.SetDisabled();
        Close(this.gameObject);
        yield return 0;
    }
}
