/*
 * Shows a one-row dialog for the shared reward at the currently reached achievement number. It
 * also fills two notes, one on delivery and one on the minimum personal points needed, and closes
 * itself at once when no record exists for that number.
 */
using UnityEngine;

public class GalaxyRewardAllClear : DialogBase {

	//********************************************************************
	//* Awake・Start
	//********************************************************************
	protected override void Start() {
		GameObject closeBtn = transform.FindChild("Parts/next_l").gameObject;
		UIEventListener.Get(closeBtn).onClick = base.Close;
	}

	public void Show(GalaxyData galaxyData) {

		// すべて報酬取得記録
		GalaxyAchieveAll achieve = galaxyData.GetAchieveAll(galaxyData.achieveNoAll);
		// With no record for achieveNoAll, the dialog closes before any label or row is set.
		if (achieve == null) {
			this.Close(this.gameObject);
			return;
		}

		// note1
		UILabel note1 = transform.FindChild("Parts/note1").GetComponent<UILabel>();
		note1.text = L10n.Get("[492e0e]「みんなのUFOpt」ごほうびは[ff2a4d]イベント終了後[-]じゅしん箱に届きます。[-]");
		UILabel note2 = transform.FindChild("Parts/note2").GetComponent<UILabel>();
		// The minimum join points are formatted with thousands separators, e.g. 1000 gives 1,000.
		note2.text = L10n.Format("「あなたのUFOpt」が{0:#,0}pt以上の方が対象となります。", galaxyData.joinEventMinPoint);

		GameObject prefabListReward = Resources.Load<GameObject>("Prefabs/Dialog/EventUfo/UfoRewardList2");
		GameObject viewList = UnityEngine.Object.Instantiate(prefabListReward) as GameObject;
		viewList.transform.parent = transform.FindChild("BG").gameObject.transform;
		viewList.transform.localPosition = new Vector3(0f, 0f, 0f);
		viewList.transform.localRotation = Quaternion.identity;
		viewList.transform.localScale = new Vector3(1f, 1f, 1f);
		
		GalaxyRewardList2 rewardList = viewList.GetComponent<GalaxyRewardList2>();
		rewardList.ShowClearedReward(achieve);
	}
}
