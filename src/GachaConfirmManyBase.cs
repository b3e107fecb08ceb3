/*
 * Adapts the confirm flow for multi-draw gachas. The draw count given to the result dialog and the
 * retry check both come from LastGachaCount with the Many count type. Types without an animation
 * show a GachaManyResult dialog, built prize by prize. Bargain types have no case of their own
 * here, so they also take the GachaManyResult path.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class GachaConfirmManyBase : GachaConfirmBase
{
	public override bool ViewGachaRetry( GachaMaster gachaMaster )
	{
		switch( gachaMaster.GetEnumGachaType() )
		{
		case GachaMaster.GachaType.Medal:
		case GachaMaster.GachaType.Coin:
			// Medal and Coin offer a retry only while the Many count is above zero; other types
			// always allow it.
			return LastGachaCount( gachaMaster, GachaDataApply.GachaCountType.Many ) > 0;
			
		default:
			return true;
		}
	}
	
	protected override int LastGachaNum()
	{
		return this.LastGachaCount( gachaMaster, GachaDataApply.GachaCountType.Many );
	}
	
	/*
	 * ガシャ実行後の演出用ダイアログ表示処理
	 */
	protected override void OpenResultDialog( List<Dictionary<string, object>> gachaResultPrize )
	{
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
			
		default:
			GameObject resultGachaParent = this.ApiParentGameObject();
			
			GameObject resultGachaDialog = DialogController.Open( resultGachaParent, "Gacha/GachaManyResult", false );
			
			GameObject resultGachaDialogChild = resultGachaDialog.transform.FindChild(DialogBase.childName).gameObject;
			GachaManyResult resultGachaManyResult = resultGachaDialogChild.GetComponent<GachaManyResult>();
			resultGachaManyResult.parentObject = resultGachaParent;
			resultGachaManyResult.gachaMaster = this.gachaMaster;
			resultGachaManyResult.gachaNum = this.LastGachaNum();
			resultGachaManyResult.clickCloseGachaResult = new ClickCloseGachaResult( this.ClickCloseGachaResult );
			resultGachaManyResult.viewGachaRetry = new ViewGachaRetry( this.ViewGachaRetry );
			
			// Rows are numbered from 1, and entries without "kind" are skipped without using up a
			// number.
			int index = 1;
			foreach( Dictionary<string, object> GachaResult in gachaResultPrize )
			{
				if ( ! GachaResult.ContainsKey( "kind" ) )
					continue;
				
				RewardView rewardView = new RewardView( GachaResult["item_id"].ToInt(), GachaResult["kind"].ToInt(), GachaResult["item_num"].ToInt() );
				// Missing "after" or "before" values are passed as 0; the rank comes from getRank
				// and the caption from getRecommend.
				resultGachaManyResult.makePrefab( index, getRank( GachaResult["rare"].ToInt() ), (int)rewardView.rewardKind, rewardView.rewardItemId, GachaResult["rare"].ToInt(), GachaResult.ContainsKey( "after" ) ? GachaResult["after"].ToInt() : 0, GachaResult.ContainsKey( "before" ) ? GachaResult["before"].ToInt() : 0, getRecommend( rewardView ), false );
				index++;
			}
			resultGachaManyResult.initWithPosition();
			
			resultGachaDialog.SetActive( true );
			// Playback starts only after the dialog has been activated.
			resultGachaManyResult.startPlay();
			break;
		}
		
		this.isFinished = false;
		this.isGachaExec = false;
		// As in the base class, the busy flag is cleared first so that Close is not ignored.
		this.isClickOK = true;
		this.Close( this.gameObject );
	}
	
	/// <summary>
	/// Maps rarity to a display rank where a lower number means higher rarity: N gives 3, R gives
	/// 2, SR, SSR and SP give 1, and any other value gives 4.
	/// </summary>
	protected int getRank( int rare )
	{
		int index = 0;
		
		switch ( (CosplayBase.Rare) rare )
		{
		case CosplayBase.Rare.N:
			index = 3;
			break;
		case CosplayBase.Rare.R:
			index = 2;
			break;
		case CosplayBase.Rare.SR :
		case CosplayBase.Rare.SSR :
		case CosplayBase.Rare.SP :
			index = 1;
			break;
		default:
			index = 4;
			break;
		}
		return index;
	}
	
	/// <summary>
	/// Cosplay prizes show both name lines joined by a newline, adult prizes show their item name,
	/// and other kinds get an empty string.
	/// </summary>
	protected string getRecommend( RewardView rewardView )
	{
		switch( rewardView.rewardKind )
		{
		case ItemType.Kind.Cosplay:
			CosplayBase cosplay = rewardView.GetMasterCosplayBase();
			return string.Format( "{0}\n{1}", cosplay.name1, cosplay.name2 );
		case ItemType.Kind.Adult:
			AdultEffect adult = rewardView.GetMasterAdultEffect();
			return adult.item_name;
		default:
			return string.Empty;
		}
	}
}
