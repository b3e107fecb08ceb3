/*
 * Shows the detail dialog for one cosplay card and lets the player equip it or set it as the
 * transform card. SetCosplayID looks up the card's master record and builds a CosplayBox and a
 * CosplayBoxEffect under the BG object. It fills the name and comment labels and, for an owned
 * card, wires the equip and transform buttons. SetChangeButton rebuilds both buttons from the
 * EquipCardID and MutateCardID stored in GameData.userData. The click handlers rewrite those ids,
 * then call SetChangeButton again so the buttons match the new state. The menuController is only
 * found in Start, so SetChangeButton refreshes the menu only after Start has run.
 */
using System.Collections.Generic;
using UnityEngine;

public class CosplayDetail : DialogBase {
	public GameObject cosplayBoxPrefab;
	CosplayBox cosplayBox;
	public GameObject cosplayBoxEffectPrefab;
	/// <summary>
	/// Callback invoked from Close, if assigned, before the dialog is torn down.
	/// </summary>
	public ClickCloseCosplayDetail clickCloseCosplayDetail;

	/// <summary>
	/// Local position of the instantiated CosplayBox under BG; the effect box uses the field below
	/// in the same way.
	/// </summary>
	[SerializeField]
	public Vector3 cosplayBoxPosition = new Vector3(0, 0, 0);

	[SerializeField]
	public Vector3 cosplayBoxEffectPosition = new Vector3(0, 0, 0);

	/// <summary>
	/// Card id from SetCosplayID, compared as an int with the parsed EquipCardID and MutateCardID,
	/// and as a string with the "id" and "card_id" fields of the data rows.
	/// </summary>
	private int cosplayId;
	/// <summary>
	/// Set for the duration of a click handler; each handler returns at once while it is true.
	/// </summary>
	private bool isChangeCosplay;
	private GameObject buttonCosplay;
	private GameObject buttonCosplayBgOn;
	private GameObject buttonCosplayBgOff;
	private GameObject buttonTrans;
	private GameObject buttonTransBgOn;
	private GameObject buttonTransBgOff;
	private GameObject buttonTransBgDetail;
	private UIButton buttonCosplayUB;
	private UIButton buttonTransUB;
	private MenuController menuController;
	public GameObject SelectedCosplayDetailObj;
	/// <summary>
	/// Tab passed to SetCosplayID; the Battle tab hides the transform button, both at setup and in
	/// SetChangeButton.
	/// </summary>
	private CosplayBoxEffect.Tab defaultSetTab;

	protected override void Start()
	{
		GameObject close = base.gameObject.transform.FindChild("BG/ButtonClose").gameObject;
		UIEventListener.Get(close).onClick = Close;

        // Looked up by object name; if no such object exists, menuController stays null and
        // SetChangeButton skips the menu refresh.
        GameObject menuControllerObj = GameObject.Find("MenuController");

        if (menuControllerObj) {
            menuController = menuControllerObj.GetComponent<MenuController>();
        }
	}

	/// <summary>
	/// setTab defaults to Alone. With isDetailOnly true, or when the player does not own the card,
	/// the equip and transform buttons are left exactly as the prefab has them.
	/// </summary>
	public void SetCosplayID(int cosplay_id, CosplayBoxEffect.Tab setTab = CosplayBoxEffect.Tab.Alone, bool isDetailOnly = false)
	{
		cosplayId = cosplay_id;
		defaultSetTab = setTab;
		// The master list stores card_id as a string, so the int id is converted with ToString for
		// the comparison.
		CosplayBase cosplayBase = (CosplayBase)GameData.masterData.GetList("cosplay_base").Find(d => d["card_id"] == cosplayId.ToString());

		GameObject background = transform.FindChild("BG").gameObject;
		// BG stays inactive while its children are created and configured, and is only shown again
		// as the last step of this method.
		background.SetActive(false);

		GameObject cosplayBoxObj = Instantiate(cosplayBoxPrefab) as GameObject;
		cosplayBoxObj.transform.parent = background.transform;
		cosplayBoxObj.transform.localPosition = cosplayBoxPosition;
		cosplayBoxObj.transform.localRotation = Quaternion.identity;
		// Assigning transform.parent keeps the world transform, so position, rotation and scale
		// are reset as local values afterwards to place the box relative to BG.
		cosplayBoxObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		cosplayBox = cosplayBoxObj.GetComponent<CosplayBox>();
		cosplayBox.SetCosplayBase(cosplayBase);
		cosplayBox.Draw(true);

		GameObject cosplayBoxEffectObj = Instantiate(cosplayBoxEffectPrefab) as GameObject;
		cosplayBoxEffectObj.transform.parent = background.transform;
		cosplayBoxEffectObj.transform.localPosition = cosplayBoxEffectPosition;
		cosplayBoxEffectObj.transform.localRotation = Quaternion.identity;
		cosplayBoxEffectObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		CosplayBoxEffect cosplayBoxEffect = cosplayBoxEffectObj.GetComponent<CosplayBoxEffect>();
		// Hands the effect box this dialog's GameObject as its parent object.
		cosplayBoxEffect.parentObj = gameObject;
		cosplayBoxEffect.SetCosplayBase(cosplayBase);
		cosplayBoxEffect.Draw(setTab, true);

		background.transform.FindChild("Player_Name").GetComponent<UILabel>().text =
			cosplayBase.name;
		background.transform.FindChild("Player_Comment").GetComponent<UILabel>().text =
			cosplayBase.text;

        // Looks up the player's own card row whose "id" equals this card's id; null means the
        // player does not own the card.
        Dictionary<string, object> userCosplay = GameData.userData.GetListValue(Api.Key.Card, "id", cosplayId.ToString());

        if (userCosplay == null || userCosplay == null || isDetailOnly) {
        }
        else {
            buttonCosplay = base.transform.FindChild("BG/ButtonCosplay").gameObject;
            buttonCosplayBgOn = buttonCosplay.transform.FindChild("On").gameObject;
            buttonCosplayBgOff = buttonCosplay.transform.FindChild("Off").gameObject;
            buttonCosplayUB = buttonCosplay.GetComponent<UIButton>();
            buttonTrans = base.transform.FindChild("BG/ButtonTrans").gameObject;
            buttonTransBgOn = buttonTrans.transform.FindChild("On").gameObject;
            buttonTransBgOff = buttonTrans.transform.FindChild("Off").gameObject;
            buttonTransBgDetail = buttonTrans.transform.FindChild("Detail").gameObject;
            buttonTransUB = buttonTrans.GetComponent<UIButton>();

            // In the Battle tab the transform button is hidden and the equip button moved, before
            // SetChangeButton runs.
            if (defaultSetTab == CosplayBoxEffect.Tab.Battle)
            {
                TransDisabled();
            }

			SetChangeButton();
        }

        background.SetActive(true);
    }

    /// <summary>
    /// Finds both buttons again by path, hides the transform button and moves the equip button to
    /// local (0, -220, 0).
    /// </summary>
    void TransDisabled(){
        GameObject cosplay = base.transform.FindChild("BG/ButtonCosplay").gameObject;
        GameObject trans = base.transform.FindChild("BG/ButtonTrans").gameObject;

        trans.SetActive(false);
        cosplay.transform.localPosition = new Vector3(0, -220, 0);
    }

    /// <summary>
    /// Rebuilds the On/Off look and click handler of both buttons from the stored equip and
    /// transform ids. It then refreshes the menu and the CosplayBox background.
    /// </summary>
    private void SetChangeButton()
    {
        GameObject bg;
        GameObject disactiveBg;

        // Both ids are stored as strings and parsed with int.Parse; the transform id is parsed
        // only when isMutate() is true.
        string equipCardID = GameData.userData.GetString(Api.Key.EquipCardID);
        string mutateCardID = GameData.userData.GetString(Api.Key.MutateCardID);

        // Example: cosplayId 1203 with EquipCardID "1203" shows the On sprite, disables the
        // UIButton and removes the click listener. Any other equipped id shows Off and reattaches
        // OnClickChangeCosplay.
        if (cosplayId == int.Parse(equipCardID))
        {
            bg = buttonCosplayBgOn;
            disactiveBg = buttonCosplayBgOff;
            buttonCosplayUB.enabled = false;

            UIEventListener click = buttonCosplay.GetComponent<UIEventListener>();
            // Destroying the UIEventListener removes the click handler; UIEventListener.Get in the
            // other branch adds a fresh one when the card stops being equipped.
            if (click) Destroy(click);
        }
        else
        {
            bg = buttonCosplayBgOff;
            disactiveBg = buttonCosplayBgOn;
            buttonCosplayUB.enabled = true;
            buttonCosplayUB.enabled = true;
            UIEventListener.Get(buttonCosplay).onClick = OnClickChangeCosplay;
        }

        // The tween target follows whichever background is visible, so the button's press and
        // hover tweens act on the sprite actually shown.
        buttonCosplayUB.tweenTarget = bg;
        bg.SetActive(true);
        disactiveBg.SetActive(false);
        buttonCosplay.SetActive(true);

        // When a transform card is set, the transform button toggles like the equip button but
        // against MutateCardID.
        if (GameData.userData.isMutate())
        {
            if (cosplayId == int.Parse(mutateCardID))
            {
                bg = buttonTransBgOn;
                disactiveBg = buttonTransBgOff;
                buttonTransUB.enabled = false;

                UIEventListener click = buttonTrans.GetComponent<UIEventListener>();
                if (click) Destroy(click);
            }
            else
            {
                bg = buttonTransBgOff;
                disactiveBg = buttonTransBgOn;
                buttonTransUB.enabled = true;
                UIEventListener.Get(buttonTrans).onClick = OnClickChangeMutate;
            }

            buttonTransUB.tweenTarget = bg;
            bg.SetActive(true);
            disactiveBg.SetActive(false);
        }
        else
        {
            // With no transform card set, the button opens the transform detail dialog instead,
            // and its Detail sprite is shown.
            UIEventListener.Get(buttonTrans).onClick = OnClickMutateDetail;
            buttonTransUB.tweenTarget = buttonTransBgDetail;
            buttonTransBgDetail.SetActive(true);
        }

        // isMutateMode decides whether the transform button appears at all. Even when it is on,
        // the Battle tab hides the button; when it is off, TransDisabled also moves the equip
        // button.
        if (GameData.isMutateMode)
        {
            if (defaultSetTab == CosplayBoxEffect.Tab.Battle) 
            {
                buttonTrans.SetActive(false);
            }
            else 
            {
                buttonTrans.SetActive(true);
            }

		} else {
			TransDisabled();
		}

        if (menuController != null)
        {
            this.menuController.SetCosplay();
        }

		// The CosplayBox background is refreshed after every button rebuild, including the ones
		// triggered by clicks.
		if (cosplayBox != null)
		{
			cosplayBox.SetBackground();
		}

	}

	/// <summary>
	/// The close callback runs before the voice plays and before base.Close destroys the panel.
	/// </summary>
	public override void Close(GameObject go)
	{
		if(clickCloseCosplayDetail != null)
			clickCloseCosplayDetail.Invoke();
        AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
        base.Close(go);
	}

	/// <summary>
	/// Equips this card. If it was also the transform card, the previously equipped card becomes
	/// the transform card, so the two slots swap. Example: equip 10 and transform 20, clicking card
	/// 20 gives equip 20 and transform 10.
	/// </summary>
	public void OnClickChangeCosplay(GameObject go)
	{
		if (this.isChangeCosplay)
		{
			return;
		}

		this.isChangeCosplay = true;


		// Both ids are read before any Set, so equipCosplayId still holds the previously equipped
		// card used for the swap.
		int equipCosplayId = GameData.userData.GetInt(Api.Key.EquipCardID);
		int mutatedCosplayId = GameData.userData.GetInt(Api.Key.MutateCardID);
		List<Dictionary<string, object>> userCardList = GameData.userData.GetList(Api.Key.Card);
		Dictionary<string, object> equipCosplay =
			userCardList.Find(d => d["id"].ToString() == this.cosplayId.ToString());
		Dictionary<string, object> mutatedCosplay =
			userCardList.Find(d => d["id"].ToString() == equipCosplayId.ToString());

		// If the card is not in the player's list, nothing is stored, but the voice still plays
		// and the buttons are still rebuilt.
		if (equipCosplay != null)
		{
			
			GameData.userData.Set(Api.Key.EquipCardID, equipCosplay["id"]);
			GameData.userData.Set(Api.Key.EquipCardLevel, equipCosplay["lv"]);
			if (this.cosplayId == mutatedCosplayId)
			{
				GameData.userData.Set(Api.Key.MutateCardID, mutatedCosplay["id"]);
				GameData.userData.Set(Api.Key.MutateCardLevel, mutatedCosplay["lv"]);
			}
		}

        // The frame counter picks one of three voice lines. For example, frame 301 gives 301 % 3 =
        // 1, which plays the "b" line.
        switch (Time.frameCount % 3)
        {
            case 0:
                VoicePlay("say_change_cosplay_a");
                break;
            case 1:
                VoicePlay("say_change_cosplay_b");
                break;
            case 2:
                VoicePlay("say_change_cosplay_c");
                break;
        }
        SetChangeButton();

		// The handler runs synchronously, so the flag only blocks calls made while this one is
		// still executing.
		this.isChangeCosplay = false;
	}

	/// <summary>
	/// Mirror of OnClickChangeCosplay for the transform slot. Example: equip 10 and transform 20,
	/// clicking card 10 gives transform 10 and equip 20.
	/// </summary>
	public void OnClickChangeMutate(GameObject go)
	{
		if (this.isChangeCosplay)
		{
			return;
		}

		this.isChangeCosplay = true;

		// Read before any Set, so equipCosplayId and mutatedCosplayId are the values from before
		// this click.
		int equipCosplayId = GameData.userData.GetInt(Api.Key.EquipCardID);
		int mutatedCosplayId = GameData.userData.GetInt(Api.Key.MutateCardID);
		List<Dictionary<string, object>> userCardList = GameData.userData.GetList(Api.Key.Card);
		Dictionary<string, object> mutatedCosplay =
			userCardList.Find(d => d["id"].ToString() == this.cosplayId.ToString());
		Dictionary<string, object> equipCosplay =
			userCardList.Find(d => d["id"].ToString() == mutatedCosplayId.ToString());

		if (mutatedCosplay != null)
		{
			GameData.userData.Set(Api.Key.MutateCardID, mutatedCosplay["id"]);
			GameData.userData.Set(Api.Key.MutateCardLevel, mutatedCosplay["lv"]);
			if (this.cosplayId == equipCosplayId)
			{
				GameData.userData.Set(Api.Key.EquipCardID, equipCosplay["id"]);
				GameData.userData.Set(Api.Key.EquipCardLevel, equipCosplay["lv"]);
			}
		}
		
		SetChangeButton();
		this.isChangeCosplay = false;
	}

	/// <summary>
	/// Does nothing once a transform card is set. Otherwise it opens the Mutate/MutateDetail dialog
	/// through DialogController, with this dialog's GameObject as the first argument.
	/// </summary>
	public void OnClickMutateDetail(GameObject go)
	{
		if (GameData.userData.isMutate())
		{
			return;
		}

		if (this.isChangeCosplay)
		{
			return;
		}

		this.isChangeCosplay = true;

		DialogController.Open(gameObject, "Mutate/MutateDetail", false);

		this.isChangeCosplay = false;
	}
}
