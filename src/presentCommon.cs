/*
 * Shows a present-received notice and, on OK, can open a friend detail view. Callers set itemId
 * and userId, then call Draw. Draw either hides the image and raises the first label when itemId
 * is 0, or sets the image from the item_type master row. Accept opens the friend detail for a
 * positive userId before closing.
 */
using UnityEngine;

/// <summary>
/// プレゼントダイアログ
/// </summary>
public class PresentCommon : DialogBase {

	/// <summary>
	/// 表示するアイテム
	/// </summary>
	public int itemId = 0;

	/// <summary>
	/// プレゼントを贈ってくれたユーザーのユーザーID
	/// フレンド登録ダイアログを開くための情報
	/// </summary>
	public int userId = 0;

	protected override void Awake()
	{
		GameObject okObject = gameObject.transform.FindChild("BG/ButtonOK").gameObject;
		UIEventListener.Get(okObject).onClick = Accept;

		UILabel label1 = transform.FindChild("BG/Label1").GetComponent<UILabel>();
		UILabel label2 = transform.FindChild("BG/Label2").GetComponent<UILabel>();

		label1.text = L10n.Get("プレゼントをゲットしたゾ！");
		label2.text = L10n.Get("※じゅしん箱におくられたゾ");
	}
	
	/// <summary>
	/// 描画
	/// </summary>
	public void Draw()
	{
		GameObject presentImage = gameObject.transform.FindChild("BG/PresentImage").gameObject;
		
		// An itemId of 0 means no image, and Label1 moves to (0, 50, 0) to take its place.
		if (itemId == 0) {
			presentImage.SetActive(false);
			
			GameObject label1 = gameObject.transform.FindChild("BG/Label1").gameObject;
			
			Vector3 position = new Vector3(0, 50, 0);
			
			label1.transform.localPosition = position;
		} else {
			UISprite sprite = presentImage.GetComponent<UISprite>();
			// The sprite is cleared first, so a negative itemId, or an id with no master row,
			// leaves it empty.
			sprite.spriteName = null;
			
			if (itemId > 0) {
				// マスタから取得
				var itemType = (ItemType)(GameData.masterData.GetList("item_type")
					.Find(d => d["item_id"].ToString() == itemId.ToString()));
				if (itemType != null)
				{
					sprite.spriteName = itemType.sprite_name("m");
				}
			}
		}
	}
	
	/// <summary>
	/// 受け取りする
	/// </summary>
	/// <param name="go">Go.</param>
	public void Accept(GameObject go)
	{
		// ユーザーIDがあれば、フレンド申請する
		if (userId > 0) {
			// 親を取得
			GameObject parent = GameObject.Find("PanelMenu").gameObject;
			// フレンド情報詳細を開く
			GameObject dialog = DialogController.Open(parent, "FriendList/FriendInfoDetail", false);
			FriendInfoDetail script = dialog.transform.FindChild(childName).GetComponent<FriendInfoDetail>();
			script.playerId = userId;
			script.Search();
		}
		
		Close(go);
	}
}
