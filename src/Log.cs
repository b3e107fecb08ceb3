/*
 * Player record dialog. Start reads the user's stats from GameData.userData into SpriteNumber
 * displays and shows the player ID with a copy button. The battle row appears only when battle is
 * enabled. The Option and Buy buttons open their dialogs under the scene object PanelMenu and
 * close this one.
 */
using UnityEngine;

public class Log : DialogBase
{
	private SpriteNumber spriteNumber1;
	private SpriteNumber spriteNumber2;
	private SpriteNumber spriteNumber4;
	private SpriteNumber spriteNumber5;
	private SpriteNumber spriteNumber6;
	private SpriteNumber spriteNumber7;

	protected override void Start ()
	{
		spriteNumber1 = transform.Find ("List/List1/MileageInteger").GetComponent<SpriteNumber> ();
		spriteNumber2 = transform.Find ("List/List1/MileageDecimal").GetComponent<SpriteNumber> ();
		spriteNumber4 = transform.Find ("List/List3/PlayCount").GetComponent<SpriteNumber> ();
		spriteNumber5 = transform.Find ("List/List4/MedalAmount").GetComponent<SpriteNumber> ();
		spriteNumber6 = transform.Find ("Record/RecordPoint").GetComponent<SpriteNumber> ();
		spriteNumber7 = transform.Find ("List/List5/BattleCount").GetComponent<SpriteNumber> ();

		// HiDistance is split into a whole part and one decimal digit, shown around the decimal
		// point sprite. For example, 1234 displays as 123 and 4.
		spriteNumber1.number = GameData.userData.GetInt (Api.Key.HiDistance) / 10;
		spriteNumber2.number = GameData.userData.GetInt (Api.Key.HiDistance) % 10;
		spriteNumber4.number = GameData.userData.GetInt (Api.Key.TotalPlay);
		spriteNumber5.number = GameData.userData.GetInt (Api.Key.HiMedal);
		// HiPoint is read with GetLong while the other stats use GetInt.
		spriteNumber6.number = GameData.userData.GetLong (Api.Key.HiPoint);
		if (GameData.battle_enable) {
			spriteNumber7.number = GameData.userData.GetInt (Api.Key.TotalBattle);
		} else {
			// With battle disabled the BattleCount number is never set; its row is hidden instead.
			transform.FindChild ("List/List5").gameObject.SetActive (false);
		}
		spriteNumber1.gameObject.SetActive (true);
		spriteNumber2.gameObject.SetActive (true);
		transform.Find ("List/List1/MileageDecimalPoint").gameObject.SetActive (true);
		spriteNumber4.gameObject.SetActive (true);
		spriteNumber5.gameObject.SetActive (true);
		spriteNumber6.gameObject.SetActive (true);
		// Activating spriteNumber7 still leaves it invisible when its List5 parent was deactivated
		// above, because Unity hides children of an inactive parent.
		spriteNumber7.gameObject.SetActive (true);

		var lalPlayerIdCode = gameObject.transform.FindChild ("List/List6/LabelCode").GetComponent<UILabel> ();
		lalPlayerIdCode.text = GameData.userData.GetString (Api.Key.PlayerID);

		var labelPlayerIdText = gameObject.transform.FindChild ("List/List6/LabelText").GetComponent<UILabel> ();
		labelPlayerIdText.text = L10n.Get ("あなたのプレイヤーID");

		var buttonCopy = gameObject.transform.FindChild ("ButtonCopy").gameObject;
		UIEventListener.Get (buttonCopy).onClick = SendCodeToClipBoard;
	}

	public void SendCodeToClipBoard (GameObject go)
	{
		AudioUtil.RandomPlaySingleVoice (AudioUtil.Words.Copy);
		// The copied text is read again from userData rather than from the label, so it matches
		// the stored PlayerID.
		ClipBoard.SendClipBoard (GameData.userData.GetString (Api.Key.PlayerID));
	}

	public void OnClickOptionButton ()
	{
		AudioUtil.RandomPlaySingleVoice (AudioUtil.Words.Option);
		// PanelMenu is found by name in the scene, so the new dialog is not a child of this one,
		// which closes right after.
		var CanvasDialog = GameObject.Find ("PanelMenu");
		DialogController.Open (CanvasDialog, "Option/Option", false);
		Close (gameObject);
	}
	
	public void OnClickBuyButton ()
	{
		AudioUtil.RandomPlaySingleVoice (AudioUtil.Words.BuyInformation);
		var CanvasDialog = GameObject.Find ("PanelMenu");
		DialogController.Open (CanvasDialog, "Option/Buy", false);
		Close (gameObject);
	}

	/// <summary>
	/// Only forwards to the base Close; it exists so the close path of this dialog can be changed
	/// here.
	/// </summary>
	public override void Close (GameObject go)
	{
		base.Close (go);
	}

	public void OnClickClose ()
	{
		AudioUtil.RandomPlaySingleVoice (AudioUtil.Words.Close);
		Close (gameObject);
	}
}
