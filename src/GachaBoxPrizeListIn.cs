/*
 * Fills one prize row from its GachaBoxPrize. Draw picks a layout by item kind; each layout finds
 * named child objects, builds a RewardView for the icon, count and name, and turns on the children
 * it uses. The row's background sprite is then chosen from the recommend value. Supporter prizes
 * destroy the row instead. IsNew shows or hides an optional "New" badge based on the RewardView.
 */
using UnityEngine;

public class GachaBoxPrizeListIn : MonoBehaviour
{
	public GachaBoxPrize gachaBoxPrize;

	public void Draw()
	{
		switch( (ItemType.Kind)gachaBoxPrize.kind )
		{
		case ItemType.Kind.Cosplay:			this.ViewPrizeCosplay();					break;
		case ItemType.Kind.Adult:			ViewPrizeAdult();							break;
		// Unity's Destroy takes effect at the end of the frame, so the sprite code below still
		// runs on this object.
		case ItemType.Kind.Supporter:		Destroy( this.gameObject );					break;
		default:							ViewPrizeItemOther();						break;
		}
		
		UISprite uiSprite = base.transform.GetComponent<UISprite>();
		uiSprite.spriteName = "item_ye_l";
		// Thresholds are checked from the highest down: recommend 25 gives "item_rd_l", 15 gives
		// "item_bl_l", and 5 keeps "item_ye_l".
		if ( gachaBoxPrize.recommend >= 20 )
		{
			uiSprite.spriteName = "item_rd_l";
		}
		else if ( gachaBoxPrize.recommend >= 10 )
		{
			uiSprite.spriteName = "item_bl_l";
		}
	}

	RewardView ViewReward( GameObject rewardNumImageObj, UILabel rewardNumLabel, UILabel rewardNameLabel )
	{
		// Shared by every layout. The count label and name label are passed separately because
		// cosplay and adult rows put the name on Label1, while other items use Label3.
		RewardView rewardView = new RewardView( gachaBoxPrize.item_id, gachaBoxPrize.kind, gachaBoxPrize.item_num );
		rewardView.SetImage( rewardNumImageObj, RewardView.ImageType.Icon );
		rewardView.SetRewardNum(rewardNumLabel);
		rewardNameLabel.text = rewardView.GetRewardName();
		IsNew( rewardView );
		
		return rewardView;
	}
	
	void ViewPrizeCosplay()
	{
		GameObject imgIcon = this.gameObject.transform.FindChild("ImgIcon").gameObject;
		GameObject imgRare = this.gameObject.transform.FindChild("ImgRare").gameObject;
		GameObject label1 = this.gameObject.transform.FindChild("Label1").gameObject;
		GameObject label2 = this.gameObject.transform.FindChild("Label2").gameObject;
		
		RewardView rewardView = ViewReward( imgIcon, label2.GetComponent<UILabel>(), label1.GetComponent<UILabel>() );
		UISprite sprite = imgRare.GetComponent<UISprite>();
		// Cosplay and adult rows show a rarity image taken from their master data; the other-item
		// layout never turns ImgRare on.
		sprite.spriteName = rewardView.GetMasterCosplayBase().imgRare;
		
		// レアリティは画像で対応
		
		imgIcon.SetActive( true );
		imgRare.SetActive( true );
		label1.SetActive( true );
		label2.SetActive( true );
	}
	
	void ViewPrizeItemOther()
	{
		GameObject imgIcon = this.gameObject.transform.FindChild("ImgIcon").gameObject;
		GameObject label3 = this.gameObject.transform.FindChild("Label3").gameObject;
		GameObject label2 = this.gameObject.transform.FindChild("Label2").gameObject;
		
		ViewReward( imgIcon, label2.GetComponent<UILabel>(), label3.GetComponent<UILabel>() );

		imgIcon.SetActive( true );
		label3.SetActive( true );
		label2.SetActive( true );
	}
	
	void ViewPrizeAdult()
	{
		GameObject imgIcon = this.gameObject.transform.FindChild("ImgIcon").gameObject;
		GameObject imgRare = this.gameObject.transform.FindChild("ImgRare").gameObject;
		GameObject label1 = this.gameObject.transform.FindChild("Label1").gameObject;
		GameObject label2 = this.gameObject.transform.FindChild("Label2").gameObject;
		
		RewardView rewardView = ViewReward( imgIcon, label2.GetComponent<UILabel>(), label1.GetComponent<UILabel>() );
		UISprite sprite = imgRare.GetComponent<UISprite>();
		sprite.spriteName = rewardView.GetMasterAdultEffect().imgRare;
		
		
		imgIcon.SetActive( true );
		imgRare.SetActive( true );
		label1.SetActive( true );
		label2.SetActive( true );
	}
	
	protected void IsNew( RewardView rewardView )
	{
		// The "New" child is optional; rows without it are left unchanged.
		Transform isNewTransform = this.gameObject.transform.FindChild("New");
		if ( isNewTransform != null )
		{
			isNewTransform.gameObject.SetActive( rewardView.IsNew() );
		}
	}
}
