/*
 * Confirm dialog for a medal multi-draw. Draw wires up the buttons and texts, binding GachaStart
 * to OK only when GachaStatusFactory reports that the draw can run. The request sends "num" to the
 * GachaMedal API. The medal-shortage and complete failure codes get their own dialogs, and user
 * info is always refetched after a draw.
 */
using UnityEngine;
using System.Collections.Generic;

public class GachaConfirmManyNormal : GachaConfirmManyBase
{
	/*
	 * 表示処理
	 */
	public override void Draw()
	{
		GameObject bg = this.gameObject.transform.FindChild("BG").gameObject;        
		GameObject CloseButton = bg.transform.FindChild("ButtonClose").gameObject;
		UIEventListener.Get(CloseButton).onClick = Close;
		
		SetL10nText();
	
		GameObject okButton = bg.transform.FindChild("ButtonOk").gameObject;
		// OK starts hidden and appears only when gachaStatus allows the draw.
		okButton.SetActive( false );
		
		GachaStatusFactory.GachaStatus gachaStatus = GachaStatusFactory.Make( this.gachaMaster, this.gachaNum );
		if ( gachaStatus.isGachaExec() )
		{
			okButton.SetActive( true );
			UIEventListener.Get(okButton).onClick = GachaStart;
		}
	}
	
	protected virtual void SetL10nText()
	{
		// The cost label shows price times gachaNum, so a price of 5 with 10 draws reads 50.
		UILabel gachaText = this.transform.FindChild( "BG/LabelGacha" ).GetComponent<UILabel>();
		UILabel gachaText1 = this.transform.FindChild( "BG/ViewNeedAmountBG" ).GetComponent<UILabel>();
		UILabel haveText = this.transform.FindChild( "BG/Label" ).GetComponent<UILabel>();
		UILabel haveText1 = this.transform.FindChild( "BG/ViewAmountBG/Amount" ).GetComponent<UILabel>();
		
		// ガシャ名称
		gachaText.text = L10n.Format( "{0}を回しますか？", this.gachaMaster.GetGachaName() );
		// ガシャ金額
		gachaText1.text = L10n.Format( "[ffd605]{0}[-] かい メダル [ffd605]{1}[-] 枚", this.gachaNum.ToString(), this.gachaMaster.price * this.gachaNum );
		haveText.text = L10n.Get("メダル所持数");
		haveText1.text = this.playerAmount().ToString();
	}
	/*
	 * レベルアップできるコスプレがないよダイアログ表示
	 */
	protected GameObject GachaCompleteDialog( GameObject parent )
	{
		GameObject obj = DialogController.Open( parent, "Common", false );
		DialogCommon DialogObj = obj.transform.FindChild(DialogBase.childName).GetComponent<DialogCommon>();
		DialogObj.Display( L10n.Get("レベルアップできるコスプレがないよ\n\n新しいコスプレが追加されるまで\n待ってね") );
		
		return obj;
	}

	
	
	/// <summary>
	/// Supplies the held amount shown in the dialog, which is the medal balance here; it is virtual
	/// so subclasses can show another currency.
	/// </summary>
	protected virtual int playerAmount()
	{
		return GameData.userData.GetInt(Api.Key.Medal);
	}
	
	/*
	 * ガシャAPI通信の親ゲームビジェクト
	 */
	protected override GameObject ApiParentGameObject()
	{
		return this.parentObject;
	}
	
	protected override RequestController GetRequestController()
	{
		Dictionary<string, string> requestParam = new Dictionary<string, string>
		{
			{ "num", this.gachaNum.ToString() }
		};
		return RequestController.Create( Api.RequestApi.GachaMedal, requestParam );
	}
	
	protected override bool ApiErrorDialog( Api.FailedCode failedCode )
	{
		switch( failedCode )
		{
		case Api.FailedCode.GachaMedalMinus:
			// メダル不足
			DialogController.Open( this.ApiParentGameObject(), "Medal/MedalShortage", false );
			// Returning true for a handled code keeps GachaExec from also opening the common error
			// dialog.
			return true;

		case Api.FailedCode.GachaMedalComplete:
			// レベルMAXの場合
			this.GachaCompleteDialog( this.ApiParentGameObject() );
			return true;
		}
		
		return false;
	}
	
	protected override bool IsUserInfoUpdate( List<Dictionary<string, object>> gachaResultPrize )
	{
		// Always true, so GachaExec always refetches user info after a successful draw.
		return true;
	}
}
