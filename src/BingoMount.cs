/*
 * Draws one numbered mission tile in a bingo grid and reports clicks on it by index. Awake caches
 * the button and its two background children and hooks the click. The owning tab then sets
 * bingoIndex, bingoInfo and onClickBingoMount, calls Draw, and later calls IsButtonActive to mark
 * which tile is selected.
 */
using UnityEngine;

public class BingoMount : MonoBehaviour
{
	public int bingoIndex = 1;
	public bool isActive;
	public EventMissionDataList.BaseData bingoInfo;
	/// <summary>
	/// Set by the owning tab and invoked with bingoIndex on every click, so it must be assigned
	/// before the tile can be clicked.
	/// </summary>
	public DelegateOnClickBingoMount onClickBingoMount;

	private UIButton uiButton;
	private GameObject buttonOn;
	private GameObject buttonOff;

	//=========================================================
	//	初期化
	//=========================================================

	// Awake
	void Awake()
	{
		uiButton = GetComponent<UIButton>();
		buttonOn = transform.FindChild("BgOn").gameObject;
		buttonOff = transform.FindChild("BgOff").gameObject;

		UIEventListener.Get(gameObject).onClick = OnClickBingoMount;
	}

	//=========================================================
	//	描画
	//=========================================================

	public void Draw()
	{
		UISprite imageType = transform.FindChild("IconMisson").GetComponent<UISprite>();
		imageType.spriteName = bingoInfo.TypeSpriteIconName();

		UISprite missionNo = transform.FindChild("MissionNo").GetComponent<UISprite>();
		// The index picks the number image; for example, bingoIndex 3 gives the sprite name
		// "mission3_jp".
		missionNo.spriteName = string.Format("mission{0}_jp", bingoIndex);

		imageType.gameObject.SetActive (true);
		missionNo.gameObject.SetActive (true);

		// クリア文字の描画
		if (bingoInfo.IsCleared())
		{
			transform.FindChild("WordClear").gameObject.SetActive(true);
		}
	}

	//=========================================================
	//	ボタンの状態
	//=========================================================

	public void IsButtonActive(bool isActive)
	{
		// Both backgrounds are hidden first so that exactly one is visible afterwards. The
		// selected tile disables its UIButton, so it cannot be clicked again while it is shown as
		// on.
		buttonOn.gameObject.SetActive( false );
		buttonOff.gameObject.SetActive( false );
		if( isActive )
		{
			uiButton.tweenTarget = buttonOn;
			uiButton.enabled = false;
			buttonOn.gameObject.SetActive( true );
		}
		else
		{
			uiButton.tweenTarget = buttonOff;
			uiButton.enabled = true;
			buttonOff.gameObject.SetActive( true );
		}
	}

	//=========================================================
	//	コールバック
	//=========================================================

	public void OnClickBingoMount(GameObject go)
	{
		onClickBingoMount(bingoIndex);
	}

}
