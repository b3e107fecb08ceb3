/*
 * Shows a scrolling list of every adult from the adult_base master data and lets the player seat
 * or unseat them in the yell seats kept in GameData.userData.additionalStore. Awake wires the
 * buttons and looks up the scroll parts. Start shows the unlocked/total seat count and builds the
 * rows. Each OtonaStatus row calls back into OnClickSkillList, OnClickSeatSitDown or
 * OnClickSeatEmpty. The seat handlers edit the seat dictionary in place and push it through
 * UserAdultData, then Refresh rebuilds all rows and fires refreshYellList. The isExec flag turns
 * away a handler that is entered while another is still running.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// おとなリスト
public class OtonaList : DialogBase
{
    public GameObject otonaStatusPrefab;
    /// <summary>
    /// Invoked after every Refresh and passed on to SkillList, so an outside list can redraw when
    /// seats change; it may be null.
    /// </summary>
    public DelegateRefreshYellList refreshYellList;

    /// <summary>
    /// Guard shared by the click handlers; each sets it on entry and clears it before returning.
    /// </summary>
    private bool isExec = false;
    private UIPanel	uiScrollPanel;
    private UIScrollView	uiScrollView;
    private	UIGrid	uiScrollGrid;
    /// <summary>
    /// resetSec accumulates frame time once ViewOtonaStatus raises isResetPos; Update uses both to
    /// delay the scroll reset.
    /// </summary>
    private	float	resetSec = 0;
    private	bool	isResetPos = false;

    protected override void Awake()
    {
        GameObject closeObj = transform.FindChild("BG/ButtonClose").gameObject;
        UIEventListener.Get(closeObj).onClick = Close;

        // The same ScrollView object carries both the UIPanel, which hides the list while rows
        // rebuild, and the UIScrollView.
        uiScrollPanel = transform.FindChild("BG/ScrollView").GetComponent<UIPanel>();
        uiScrollView = transform.FindChild("BG/ScrollView").GetComponent<UIScrollView>();
        uiScrollGrid = transform.FindChild("BG/ScrollView/Grid").GetComponent<UIGrid>();

        GameObject btnYellHelp = transform.FindChild("BG/BtnYellHelp").gameObject;
        UIEventListener.Get(btnYellHelp).onClick = this.OnClickOtonaTutorial;

        UILabel ExplanationLabel = transform.FindChild("BG/Label").GetComponent<UILabel>();
        ExplanationLabel.text = L10n.Get("※おうえんスキルが、コスプレ・おともスキルと同一の場合、効果が高い方が有効となります。");
    }

    protected override void Start()
    {
        // The yell seat store maps seat keys to per-seat dictionaries; each one is wrapped in
        // AdultSeat only to read its state.
        Dictionary<string, System.Object> yellSeat = (Dictionary<string, System.Object>)GameData.userData.additionalStore[Api.Key.YellSeat];

        int actived = 0;
        int count = 0;
        AdultSeat seat;
        foreach(KeyValuePair<string, System.Object> pair in yellSeat) {
            seat = new AdultSeat((Dictionary<string, System.Object>)pair.Value);
            if (!seat.IsLocked())
            {
                actived += 1;
            }
            count += 1;
        }
        UILabel amount = transform.FindChild("BG/Amount/Detail").GetComponent<UILabel>();
        // Example: three seats with two not locked gives "2/3"; no seats gives "0/0".
        amount.text = String.Format("{0}/{1}", actived, count);

        this.ViewOtonaStatus();
    }
    
    private void ViewOtonaStatus()
    {
        // The panel stays invisible until Update has reset the scroll position, so rows are not
        // seen mid-layout.
        uiScrollPanel.alpha = 0f;

        List<Dictionary<string, string>> adultBaseList = GameData.masterData.GetList("adult_base");
        
        Vector3 localPos = new Vector3(0, 0, 0);
        Vector3 localScale = new Vector3(1f, 1f, 1f);
        Quaternion localRot = Quaternion.identity;

        // Destroy takes effect at the end of the frame, so the old rows are still children while
        // the new ones are added.
        int childCount = uiScrollGrid.transform.childCount;
        if (childCount > 0) {
            for (int i = 0; i < childCount; i++) {
                UnityEngine.Object.Destroy(uiScrollGrid.transform.GetChild(i).gameObject);
            }
        }

        // The foreach casts each master row to AdultBase; one row is made per adult, whether or
        // not the player owns a character for it.
        foreach (AdultBase adultBase in adultBaseList) {
            GameObject  parent = UnityEngine.Object.Instantiate(otonaStatusPrefab) as GameObject;
            parent.transform.parent = uiScrollGrid.transform;
            parent.transform.localPosition = localPos;
            parent.transform.localScale = localScale;
            parent.transform.localRotation = localRot;
            OtonaStatus status = parent.GetComponent<OtonaStatus>();
            // Every row is built with the seat button and the skill list enabled; OtonaStatus.Draw
            // still turns the seat button off when the player owns no character for this adult.
            status.adultBase = adultBase;
            status.isSeatSitDown = true;
            status.isOpenSkillList = true;
            status.onClickSkillList = OnClickSkillList;
            status.onClickSeatSitDown = OnClickSeatSitDown;
            status.onClickSeatEmpty = OnClickSeatEmpty;
            status.Draw();
        }
        // Asks the UIGrid to lay out its children again and arms the delayed reset in Update.
        uiScrollGrid.repositionNow = true;
        isResetPos = true;
    }

    protected override void Update()
    {
        if (isResetPos) {
            resetSec += Time.deltaTime;
            // Example: at 60 frames per second each deltaTime is about 0.0167, so the reset
            // happens on the sixth frame after the rebuild.
            if (resetSec < 0.1f) {
                return;
            }
            // Once the delay has passed, this scrolls back to the start, shows the panel and
            // clears the timer for the next rebuild.
            uiScrollView.ResetPosition();
            uiScrollPanel.alpha = 1f;
            isResetPos = false;
            resetSec = 0;
        }
    }

    public void OnClickSkillList(AdultBase adultBase)
    {
        if (this.isExec) {
            return;
        }
        // The list is hidden while the skill list dialog is open; Refresh, given to SkillList as
        // its close callback, turns it back on.
        this.uiScrollView.gameObject.SetActive(false);
        this.isExec = true;

        GameObject dialog = DialogController.Open(this.gameObject, "Yell/SkillList", false);
        // The dialog's component sits on the child named by childName, not on the returned root.
        SkillList compo = dialog.transform.FindChild(childName).GetComponent<SkillList>();
        compo.adultBase = adultBase;
        compo.onClickSkillListClose = Refresh;
        compo.refreshYellList = refreshYellList;
        compo.Draw();
        this.isExec = false;
    }

    public void Refresh()
    {
        this.uiScrollView.gameObject.SetActive(true);
        // Rebuilds every row so that seat buttons and skill icons reflect the changed user data.
        ViewOtonaStatus();
        if (refreshYellList != null) {
            refreshYellList();
        }
    }

    // おとな「席に座らせる」
    public void OnClickSeatSitDown(AdultBase adultBase)
    {
        if (this.isExec) {
            return;
        }
        this.isExec = true;
        Dictionary<string, System.Object> yellSeat = (Dictionary<string, System.Object>)GameData.userData.additionalStore[Api.Key.YellSeat];

        int actived = 0;
        int count = 0;
        int lock_count = 0;
        // A key of "0" marks that no seat was found, so a seat whose key parses to 0 is treated
        // the same as none.
        string addKey = "0";
        Dictionary<string, System.Object> yell = new Dictionary<string, System.Object>();
        // Looks only at released seats. An active seat already holding this adult wins and ends
        // the search; otherwise the first inactive seat is kept. Example: seat 1 active with
        // another adult, seats 2 and 3 inactive, gives key "2".
        foreach(KeyValuePair<string, System.Object> pair in yellSeat) {
            AdultSeat seat = new AdultSeat((Dictionary<string, System.Object>)pair.Value);
            if (seat.IsReleased()) {
                count += 1;
                if (seat.IsActived()) {
                    lock_count += 1;
                }
                if (seat.IsActived() == true && seat.adult_id == adultBase.adult_id) {
                    addKey = pair.Key.ToInt().ToString();
                    yell = (Dictionary<string, System.Object>)pair.Value;
                    break;
                } else if (seat.IsActived() == false && addKey == "0") {
                    addKey = pair.Key.ToInt().ToString();
                    yell = (Dictionary<string, System.Object>)pair.Value;
                }
            }
        }

        if (addKey == "0" || yell == null) {
            this.isExec = false;
            return;
        }
        if (lock_count > count) {
            this.isExec = false;
            return;
        }

        // Only a character marked equipped for this adult can be seated; if there is none, the
        // seat is left unchanged.
        List<Dictionary<string, System.Object>> adultCharacterList = GameData.userData.GetList(Api.Key.AdultCharacter);
        Dictionary<string, System.Object> userAdultChara = adultCharacterList.Find((Dictionary<string, System.Object> s) => s["adult_id"].ToInt() == (int)adultBase.adult_id && s["equip"].ToInt() == (int)AdultBase.Equip.On);
        if (userAdultChara == null || userAdultChara == null) {
			this.isExec = false;
            return;
        }

        // yell is the same dictionary object stored in yellSeat, so these writes change the store
        // directly; the character's lv is stored under level.
        yell["adult_id"] = userAdultChara["adult_id"];
        yell["item_id"] = userAdultChara["item_id"];
        yell["level"] = userAdultChara["lv"];

        yellSeat[addKey] = yell;
        GameData.userData.additionalStore[Api.Key.YellSeat] = yellSeat;
        // Sends the updated seats through UserAdultData before the rows are redrawn.
        UserAdultData.SetApiData();
        // isExec is cleared before Refresh so that the rebuilt rows accept clicks.
        this.isExec = false;
        this.Refresh();
    }

    // おとな「席からはずす」
    public void OnClickSeatEmpty(AdultBase adultBase)
    {
        if (this.isExec) {
            return;
        }
        this.isExec = true;
        Dictionary<string, System.Object> yellSeat = (Dictionary<string, System.Object>)GameData.userData.additionalStore[Api.Key.YellSeat];

        string addKey = "0";
        Dictionary<string, System.Object> yell = new Dictionary<string, System.Object>();
        foreach (KeyValuePair<string, System.Object> pair in yellSeat) {
            AdultSeat seat = new AdultSeat((Dictionary<string, System.Object>)pair.Value);
            // Only a released, active seat holding this adult can be emptied; if none matches,
            // nothing changes.
            if (seat.IsReleased() && seat.IsActived() && seat.adult_id == adultBase.adult_id) {
                addKey = pair.Key.ToInt().ToString();
                yell = (Dictionary<string, System.Object>)pair.Value;
                break;
            }
        }
        if (addKey == "0" || yell == null) {
            this.isExec = false;
            return;
        }

        // リセット
        yell["adult_id"] = 0;
        yell["item_id"] = 0;
        yell["level"] = 0;

        // The seat's dictionary is kept and only its contents are cleared, so the key stays in
        // yellSeat.
        yellSeat[addKey] = yell;
        GameData.userData.additionalStore[Api.Key.YellSeat] = yellSeat;
        // Sitting down saves through SetApiData, while clearing goes through ResetYellSeat.
        UserAdultData.ResetYellSeat();
        this.isExec = false;
        this.Refresh();
    }

    public override void Close(GameObject go)
    {
        // Plays one of the close voices before the dialog is closed.
        AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
        base.Close(go);
    }

    public void OnClickOtonaTutorial(GameObject go) {
        if (this.isExec) {
            return;
        }
        this.isExec = true;
        GameObject dialog = DialogController.Open(this.gameObject, "Yell/OtonaTutorial", false);
        UIPanel uiPanel = dialog.GetComponent<UIPanel> ();
        // Raises the tutorial's panel depth to 500 so that NGUI draws it above panels with a lower
        // depth.
        uiPanel.depth = 500;
        AudioPlayer.PlaySE("Select");
        this.isExec = false;
    }
}
