/*
 * When a card id arrives on the SpecialRewardCosplay topic, the matching cosplay_base master row
 * supplies the name and rarity, and the title image is then revealed.
 */
using UnityEngine;
using GalmeNo.Topic;
using UnityEngine.UI;
using Kuchen;

public class MarathonSpecialReward : MonoBehaviour
{
	public GameObject imageTitle;
    public Text textName;
	public ImageIconRareChanger changer;

	void Awake()
	{
		SetSubscribe();
		// The title stays hidden until a reward card id is published.
		imageTitle.SetActive(false);
	}

	void SetSubscribe()
	{
		// 特別報酬
		this.Subscribe<int>( "Topic.Marathon.SpecialRewardCosplay", (cardId) =>
		{
			var cosplayBase = GameData.masterData.GetList("cosplay_base").Find( d => d["card_id"].ToInt()==cardId );
			var cosplay = (CosplayBase)cosplayBase;
			textName.text = cosplay.name;
			changer.SetRare( cosplay.rare );
			imageTitle.SetActive(true);
		});
	}
}
