/*
 * Runs one gacha draw from a confirm dialog and then shows its result. GachaStart refuses to run
 * while a draw is in progress, asks GachaStartPre whether to go on, finds the MenuController and
 * starts the GachaExec coroutine. GachaExec refreshes master data, sends the subclass's gacha
 * request, optionally refetches user info, stores the prize data locally, reapplies gacha data and
 * opens a result dialog. isGachaExec is the shared busy flag: it blocks GachaStart, Close and a
 * second GachaExec. Subclasses supply the request, the dialog parent, API error handling and
 * whether user info must be refetched.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public abstract class GachaConfirmBase : GachaDataApply
{
	public GameObject parentObject;
	public GachaMaster gachaMaster;
	public int gachaNum = 0;
	/// <summary>
	/// Invoked by Close each time this dialog closes while no draw is running.
	/// </summary>
	public CloseGachaResult closeGachaResult;		// ガシャ演出からのコールバック
	public bool isRetry = false;			// リトライと同じガシャ募集内容か

	protected bool isFinished = false;
	protected bool isGachaExec = false;
	private List<Dictionary<string, object>> gachaPrize;
	/// <summary>
	/// Set when the close follows a finished draw or a data refresh; Close plays the Cancel sound
	/// only while this is false.
	/// </summary>
	protected bool isClickOK = false;


	/// <summary>
	/// Found by name in GachaStart; it stays null if no "MenuController" object exists, and every
	/// use checks for null.
	/// </summary>
	MenuController menuController=null;
	
	public abstract void Draw();
	
	protected abstract RequestController GetRequestController();
	/*
	 * ガシャAPI通信の親ゲームオブジェクト
	 */
	protected abstract GameObject ApiParentGameObject();
	/*
	 * ガシャAPI通信結果がエラー時に呼び出す
	 */
	protected abstract bool ApiErrorDialog( Api.FailedCode failedCode );
	/*
	 * ユーザー所持情報更新が必要かどうか
	 */
	protected abstract bool IsUserInfoUpdate( List<Dictionary<string, object>> gachaResultPrize );
	
	/// <summary>
	/// In the base class, the draw continues only when CheckGachaTimeOver returns true for this
	/// gachaMaster.
	/// </summary>
	public virtual bool GachaStartPre()
	{
		if ( CheckGachaTimeOver( gachaMaster, this.gameObject ) )
		{
			return true;
		}
		
		return false;
	}
	
	public void GachaStart( GameObject go )
	{
		// 通信中
		if (this.isGachaExec)
		{
			return;
		}
		
		if ( ! GachaStartPre() )
			return;
		
		AudioPlayer.PlaySingleSE("Select");

		
		//menuを探す
		GameObject controllerObject = GameObject.Find("MenuController");
		if (controllerObject != null)
		{
			this.menuController = controllerObject.GetComponent<MenuController>();
		}

		
		// Started by name; GachaExec repeats the busy check itself.
		StartCoroutine( "GachaExec" );
	}
	
	public virtual void ClickCloseGachaResult()
	{
	}
	
	public virtual bool ViewGachaRetry( GachaMaster gachaMaster )
	{
		return true;
	}

	/// <summary>
	/// Polls every frame until the inherited isApplyGachaData becomes true, then refreshes the
	/// gacha dialog and closes as an OK close, so no Cancel sound plays.
	/// </summary>
	protected override void Update()
	{
		if ( ! isApplyGachaData )
		{
			return;
		}
		
		GachaDialog.RefreshGacha();
		
		this.isClickOK = true;
		this.Close( this.gameObject );
	}
	
	public override void Close(GameObject go)
	{
		// 通信中
		if (this.isGachaExec)
		{
			// Closing is refused while a draw is in progress; OpenResultDialog clears isGachaExec
			// before calling Close so that this check passes.
			return;
		}
		
		if ( this.closeGachaResult != null )
		{
			this.closeGachaResult();
		}
		
		if ( ! this.isClickOK )
		{
			AudioPlayer.PlaySingleSE("Cancel");
		}
		
		base.Close( go );
	}

	/*
	 * ガシャ実行
	 * @note １回毎に実行する
	 */
	protected IEnumerator GachaExec()
	{
		// 通信中
		if (this.isGachaExec)
		{
			yield break;
		}
		
		// Set before the first yield, so any GachaStart or Close that arrives during the requests
		// is turned away.
		this.isGachaExec = true;
		
		
		// 事前のマスター更新
		RequestController req = RequestController.Create( Api.RequestApi.MasterServer );
		req.errorDialogParent = this.gameObject;
		// Master data is refreshed before the draw; if that fails, the Menu scene is loaded
		// instead of retrying.
		yield return StartCoroutine( req.SendRequest() );
		if (req.error)
		{
			// マスター取得に失敗、リスタート
			SceneLoader.LoadLevel( "Menu", false );
			yield break;
		}
		

		req = GetRequestController();
		req.errorDialogParent = ApiParentGameObject();
		// Automatic error dialogs are turned off for this request so that ApiErrorDialog can show
		// a screen-specific one; the common dialog opens only when ApiErrorDialog returns false.
		req.openErrorDialogApi = false;
		yield return StartCoroutine( req.SendRequest() );

		if (req.error)
		{
			if ( req.errorType == RequestError.Type.ApiFailed )
			{
				// API失敗
				
				if ( ! ApiErrorDialog( req.apiFailedCode ) )
				{
					// 画面でエラー時処理なしの場合、共通エラーを表示
					req.OpenErrorDailog();
				}

				this.isGachaExec = false;
				// base.Close skips this class's Close, so on an API failure neither
				// closeGachaResult nor the Cancel sound runs.
				base.Close( this.gameObject );
				yield break;
			}
			else
			{
				// リトライせずにリスタート
				// データを壊してなければ、リトライできる可能性が大きい
				SceneLoader.LoadLevel( "Menu", false );
				yield break;
			}
		}
		
		Dictionary<string, object> gachaApiResult = req.apiResult;
		// Each entry of "prize" becomes a dictionary describing one prize; the same list feeds the
		// local update and the result dialog.
		List<Dictionary<string, object>> gachaResultPrize = Util.ConvertListObjectToDictionary( (List<object>)gachaApiResult[ "prize" ]);
		
		
		// ユーザー所持情報更新
		if ( this.IsUserInfoUpdate( gachaResultPrize ) )
		{
			// User info is refetched only when the subclass asks; SetUserInfoData then copies into
			// local user data only the records that match the drawn prizes.
			req = RequestController.Create( Api.RequestApi.UserInfoGet );
			req.errorDialogParent = this.gameObject;
			yield return StartCoroutine( req.SendRequest() );
			if (req.error)
			{
				SceneLoader.LoadLevel( "Menu", false );
				yield break;
			}
			
			this.SetUserInfoData( req.apiResult, gachaResultPrize );
		}
		
		// 最終ガシャ情報更新
		// 再試すための準備
		base.applyGachaDataSet[ "gacha_last_count_medal" ] = "1";		// メダルガシャ 1回目
		base.applyGachaDataSet[ "gacha_last_count_coin" ] = "1";		// コインガシャ 1回目
		List<Dictionary<string, string>> listGachaMaster = GameData.masterData.GetList( "gacha_master" );
		foreach( GachaMaster updateGacha in listGachaMaster )
		{
			switch( updateGacha.GetEnumGachaType() )
			{
			case GachaMaster.GachaType.Coin:
				base.applyGachaDataSet[ "box_gacha_id_coin" ] = updateGacha.id.ToString();
				break;
			case GachaMaster.GachaType.Medal:
				base.applyGachaDataSet[ "box_gacha_id_medal" ] = updateGacha.id.ToString();
				break;
			}
		}
		
		yield return StartCoroutine( "ApplyGachaData" );
		
		// After ApplyGachaData, the master list is read again and gachaMaster is replaced by the
		// first entry with the same gacha_type, so the result dialog gets the current record.
		listGachaMaster = GameData.masterData.GetList( "gacha_master" );
		foreach( GachaMaster updateGacha in listGachaMaster )
		{
			if ( this.gachaMaster.gacha_type == updateGacha.gacha_type )
			{
				this.gachaMaster = updateGacha;
				break;
			}
		}
        




		// Applies the currency, heart and other status values returned by the gacha call itself.
		SetUserStatus( gachaApiResult );
		
		// 実行後の共通処理（success/faile共通の処理）
		PostGachaExec();
		

		GachaDialog.RefreshGacha();
		
		
		// 演出表示用のタグを各ガシャごとに成形して表示に渡す
		this.OpenResultDialog( gachaResultPrize );
		
	}
	
	
	/*
	 * ユーザーステータス更新
	 */
	protected virtual void SetUserStatus( Dictionary<string, object> apiResult )
	{
		//コイン
		if ( apiResult.ContainsKey("coin_give") )
			GameData.userData.Set( Api.Key.CoinGive, apiResult[ "coin_give" ] );
		// Each status value is written only when the response carries it, so missing keys keep the
		// current local value.
		if ( apiResult.ContainsKey("coin_purchase") )
			GameData.userData.Set( Api.Key.CoinPurchase, apiResult[ "coin_purchase" ] );
		if ( apiResult.ContainsKey("coin_sum") )
			GameData.userData.Set( Api.Key.CoinSum, apiResult[ "coin_sum" ] );
		
		// メダル
		if ( apiResult.ContainsKey("medal") )
			GameData.userData.Set( Api.Key.Medal, apiResult[ "medal" ] );
	
		// ハート
		if ( apiResult.ContainsKey("hp")
			&& apiResult.ContainsKey("last_heal_time") )
		{
			// HP and last heal time are written only as a pair, never one without the other.
			GameData.userData.Set( Api.Key.HP, apiResult[ "hp" ] );
			GameData.userData.Set( Api.Key.LastHealTime, apiResult[ "last_heal_time" ] );
		}
			

		// エール整備席情報
		GameData.userData.SetYellSeatInfo( apiResult );
		// The release list is applied only when present, while SetYellSeatInfo above runs
		// regardless.
		if ( apiResult.ContainsKey( "yell_seat_release_list" ) )
		{
			UserAdultData.SetYellSeatData( (List<object>)apiResult[ "yell_seat_release_list" ] );
		}
		
		BargainStatus.UpdateBargainStatusFromApiResult( apiResult );
	}
	
	private void SetUserInfoData( Dictionary<string, object> apiResult, List<Dictionary<string, object>> gachaResultPrize )
	{
		// Groups the drawn prizes by kind so that only matching records from the refreshed user
		// info are copied into GameData.userData. Prizes without "kind", and kinds other than
		// cosplay, item and adult, are ignored.
		List<int> cosplayGachaResult = new List<int>();
		List<int> itemGachaResult = new List<int>();
		List<Dictionary<string, int>> adultGachaResult = new List<Dictionary<string, int>>();
		
		foreach( Dictionary<string, object> prize in gachaResultPrize )
		{
			if( ! prize.ContainsKey( "kind" ) )
				continue;
			
			switch( (ItemType.Kind) prize["kind"].ToInt() )
			{
			case ItemType.Kind.Cosplay:
				// Cosplay and adult ids are converted from item_id plus kind before matching,
				// while plain items match on item_id directly.
				int cosplayId = ItemType.convertItemIdFromKind( prize[ "item_id" ].ToInt(), prize[ "kind" ].ToInt() );
				cosplayGachaResult.Add( cosplayId );
				
				break;
			
			case ItemType.Kind.Item:
				itemGachaResult.Add( prize[ "item_id" ].ToInt() );
				break;
				
			case ItemType.Kind.Adult:
				int adultId = ItemType.convertItemIdFromKind( prize[ "item_id" ].ToInt(), prize[ "kind" ].ToInt() );
				int itemId = ItemType.convertAdultSubIdFromItemId( prize[ "item_id" ].ToInt() );
				// Adult prizes are recorded as a pair of converted adult_id and sub item_id, and
				// the matching below uses both values.
				adultGachaResult.Add( new Dictionary<string, int>
					{
						{ "adult_id", adultId },
						{ "item_id", itemId }
					});
				break;
			}
		}
		
		// 衣装更新
		if ( cosplayGachaResult.Count > 0 )
		{
			// 装着中のコスプレ情報
			string equipCardId = GameData.userData.GetString(Api.Key.EquipCardID);
			List<Dictionary<string, object>> cosplayList = Util.ConvertListObjectToDictionary( (List<object>)apiResult["card"] );
			foreach( Dictionary<string, object> cosplay in cosplayList )
			{
				if ( ! cosplayGachaResult.Contains( int.Parse(cosplay["id"].ToString()) ) )
					continue;
				
				GameData.userData.SetListValue( Api.Key.Card, cosplay, "id" );
				
				// If a drawn card is the one currently equipped, its new level is also stored as
				// the equipped level.
				if (cosplay["id"].ToString() == equipCardId)
				{
					GameData.userData.Set(Api.Key.EquipCardLevel, cosplay["lv"]);
				}
			}
			if ( menuController != null )
			{
				menuController.checkStarterSetCosplay();
			}
		}
		
		// アイテム更新
		if( itemGachaResult.Count > 0 )
		{
			List<Dictionary<string, object>> itemList = Util.ConvertListObjectToDictionary( (List<object>)apiResult["item"] );
			foreach( Dictionary<string, object> item in itemList )
			{
				if ( ! itemGachaResult.Contains( int.Parse(item["id"].ToString()) ) )
					continue;
				
				GameData.userData.SetListValue( Api.Key.Item, item, "id" );
			}
		}
		
		// アダルト更新
		if( adultGachaResult.Count > 0 )
		{
			List<Dictionary<string, object>> adultList = Util.ConvertListObjectToDictionary( (List<object>)apiResult[Api.Key.AdultCharacter] );
			List<Dictionary<string, object>> selfAdultList = GameData.userData.GetList( Api.Key.AdultCharacter );
			
			foreach( Dictionary<string, object> adult in adultList )
			{
				// 該当ガシャのみ
				Dictionary<string, int> tmp = adultGachaResult.Find( d => d[ "adult_id" ] == adult[ "adult_id" ].ToInt()
												&& d[ "item_id" ] == adult[ "item_id" ].ToInt() );
				// Server entries that are not among the drawn pairs are skipped.
				if ( tmp == null )
					continue;
				
				// リストから装着済みのアイテムを検索
				Dictionary<string, object> selfAdult = selfAdultList.Find( d => d[ "adult_id" ].ToInt() == tmp[ "adult_id" ].ToInt()
												&& d[ "item_id" ].ToInt() == tmp[ "item_id" ].ToInt() );
				// Server records overwrite the local ones, so the local equip flag is copied in
				// first to keep the current equipment.
				if ( selfAdult != null )
				{
					// 装着フラグを引き継ぐ
					adult[ "equip" ] = selfAdult[ "equip" ];
				}
				
				GameData.userData.SetListValue( Api.Key.AdultCharacter, adult, "adult_id", "item_id" );
			}
		}

	}
	
	
	/*
	 * ガシャ実行後の共通処理（success/faile共通の処理）
	 */
	protected void PostGachaExec()
	{
		// メニュー情報更新
		if ( this.menuController != null )
		{
			// Menu displays are refreshed only when GachaStart found a MenuController.
			this.menuController.UserInfoUpdate();
			this.menuController.SetCosplay();
			this.menuController.SetItem();
			this.menuController.SetAdult( true );
		}
	}
	
	
	/// <summary>
	/// Number of draws passed to the result dialog; subclasses can replace it.
	/// </summary>
	protected virtual int LastGachaNum()
	{
		return this.gachaNum;
	}
	
	protected virtual void OpenResultDialog( List<Dictionary<string, object>> gachaResultPrize )
	{
		// Coin, Medal and Mutate draws play GachaAnim; bargain types play the bargain animation,
		// with isPremium set for gold; every other type shows the GachaResult dialog.
		switch( this.gachaMaster.GetEnumGachaType() )
		{
		case GachaMaster.GachaType.Coin:
		case GachaMaster.GachaType.Medal:
		case GachaMaster.GachaType.Mutate:
			GameObject resultGachaAniParent = this.ApiParentGameObject();
			
			GameObject resultGachaAniDialog = DialogController.Open( resultGachaAniParent, "Gacha/GachaAnim", false );
			
			GameObject resultGachaAniDialogChild = resultGachaAniDialog.transform.FindChild(DialogBase.childName).gameObject;
			GachaAni resultGachaAni = resultGachaAniDialogChild.GetComponent<GachaAni>();
			resultGachaAni.parentObject = resultGachaAniParent;
			resultGachaAni.gachaResult = gachaResultPrize;
			resultGachaAni.parentObject = resultGachaAniParent;
			resultGachaAni.gachaMaster = this.gachaMaster;
			resultGachaAni.gachaNum = this.LastGachaNum();
			resultGachaAni.clickCloseGachaResult = new ClickCloseGachaResult( this.ClickCloseGachaResult );
			resultGachaAni.viewGachaRetry = new ViewGachaRetry( this.ViewGachaRetry );
			resultGachaAni.SetGachaResult();
			
			resultGachaAniDialog.SetActive( true );
			break;
			
		case GachaMaster.GachaType.BargainSilver:
		case GachaMaster.GachaType.BargainGold:
			GameObject bargainResultGachaAniParent = this.ApiParentGameObject();
			
			GameObject bargainResultGachaAniDialog = DialogController.Open( bargainResultGachaAniParent, "Bargain/BargainAnimationContent", false );
			
			GameObject bargainResultGachaAniDialogChild = bargainResultGachaAniDialog.transform.FindChild(DialogBase.childName).gameObject;
			BargainAnimation bargainResultGachaAni = bargainResultGachaAniDialogChild.GetComponent<BargainAnimation>();
			
			//プレミアム？
			if ( this.gachaMaster.GetEnumGachaType() == GachaMaster.GachaType.BargainGold )
			{
				bargainResultGachaAni.isPremium = true;
			}
			
			bargainResultGachaAni.parentObject = bargainResultGachaAniParent;
			bargainResultGachaAni.gachaResult = gachaResultPrize;
			bargainResultGachaAni.parentObject = bargainResultGachaAniParent;
			bargainResultGachaAni.gachaMaster = this.gachaMaster;
			bargainResultGachaAni.gachaNum = this.LastGachaNum();
			bargainResultGachaAni.clickCloseGachaResult = new ClickCloseGachaResult( this.ClickCloseGachaResult );
			bargainResultGachaAni.viewGachaRetry = new ViewGachaRetry( this.ViewGachaRetry );
			bargainResultGachaAni.SetGachaResult();
			
			bargainResultGachaAniDialog.SetActive( true );
			break;
			
		default:
			GameObject resultGachaParent = this.ApiParentGameObject();
			
			GameObject resultGachaDialog = DialogController.Open( resultGachaParent, "Gacha/GachaResult", false );
			
			GameObject resultGachaDialogChild = resultGachaDialog.transform.FindChild(DialogBase.childName).gameObject;
			GachaResult resultGacha = resultGachaDialogChild.GetComponent<GachaResult>();
			
			resultGacha.gachaResult = gachaResultPrize;
			resultGacha.parentObject = resultGachaParent;
			resultGacha.gachaMaster = this.gachaMaster;
			resultGacha.gachaNum = this.LastGachaNum();
			resultGacha.clickCloseGachaResult = new ClickCloseGachaResult( this.ClickCloseGachaResult );
			resultGacha.viewGachaRetry = new ViewGachaRetry( this.ViewGachaRetry );
			
			resultGachaDialog.SetActive( true );
			break;
		}
		
		// isGachaExec is cleared before Close, which would otherwise return early. isClickOK keeps
		// the Cancel sound from playing, and Close still runs closeGachaResult.
		this.isFinished = false;
		this.isGachaExec = false;
		this.isClickOK = true;
		this.Close( this.gameObject );
	}
}
