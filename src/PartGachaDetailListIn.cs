/*
 * Fills one row of the gacha detail scroll list. OnUpdateItem subscribes to a per-index result
 * topic and then publishes the index as a request. The reward in the reply sets the name, rarity
 * icon, amount, new badge, background colour and asynchronously loaded icon.
 */
using UnityEngine;
using UnityEngine.UI;
using Kuchen;

/*
 * すくろーる内詳細を表示するプレハブの挙動
 */
public class PartGachaDetailListIn : MonoBehaviour
{
    public Text prizeName;
    public ImageIconRareChanger rare;
    public Text prizeNum;
    public GameObject imageNew;
    public Image imageBackground;
    public GameObject imageIcon;

    //最もリコメンド高いのを基準に背景を変更
    public Sprite backgroundImageYellow;
    public Sprite backgroundImageBlue;
    public Sprite backgroundImageRed;

    /// <summary>
    /// Null until the first OnUpdateItem; after that it holds the topic of the index last
    /// requested.
    /// </summary>
    private string indexTopic;

	/// <summary>
	/// Subscribes to this row's index topic before publishing the request, so a reply sent at once
	/// still gets here. Each call replaces the previous subscription.
	/// </summary>
	public void OnUpdateItem(int index, GameObject gameObject)
	{
		if (indexTopic != null) this.Unsubscribe(indexTopic);
		indexTopic = string.Format("Topic.Temp.Result.GachaDetailListIn.{0}", index);
		this.Subscribe<Parts.RewardByItemId>(indexTopic, (reward) =>
			{
				SetView(reward);
			});

		this.Publish("Topic.Temp.Result.GachaDetailListIn", index);

	}

    void SetView(Parts.RewardByItemId reward)
    {
        prizeName.text = reward.ItemName();
        // Non-rare rewards hide the rarity icon instead of setting it.
        if (reward.IsRare()) rare.SetRare(reward.Rare());
        else rare.gameObject.SetActive(false);
        prizeNum.text = reward.ItemNumUnit();
        imageNew.SetActive(reward.IsNew());

        //おすすめ度にしたがって背景をかえる
        if (reward.Recommend() >= 20)
        {
            // Red for recommendation 20 or more; the other branches give blue for 10 to 19 and
            // yellow below 10, so 15 gives blue.
            imageBackground.sprite = backgroundImageRed;
        }
        else if (reward.Recommend() >= 10)
        {
            imageBackground.sprite = backgroundImageBlue;
        }
        else
        {
            imageBackground.sprite = backgroundImageYellow;
        }

        // An ImageLoader is added only when missing, so a reused row keeps a single loader.
        GalmeNo.ImageLoader loader = imageIcon.GetComponent<GalmeNo.ImageLoader>();
        if (loader == null)
            loader = imageIcon.AddComponent<GalmeNo.ImageLoader>();
        loader.LoadAsync(reward.AssetBundleName(), reward.TextureName(), reward.SpriteName());

    }
}
