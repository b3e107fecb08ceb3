/*
 * Shows the medal gacha's execute buttons when the base class passes in Medal data; data for other
 * types is ignored. The canvas is hidden in OnAwake and enabled on the first medal data. If the
 * gacha cannot be executed, the whole object is deactivated. Otherwise the single-draw price is
 * set, and if a multi-draw exists, its price and remaining count are set as well.
 */
using UnityEngine;
using UnityEngine.UI;

public class L10nGachaMedalExecution : GachaPartsBase
{
	public Text textGachaMedal;
	public Text textGachaMedalMany;
	public GameObject executionOn;
	public GameObject gachaOnce;
	public GameObject gachaMany;

	private Canvas canvas;
	private GachaManyNumber gachaManyNumber;

	protected override void OnAwake()
	{
		canvas = this.GetComponent<Canvas>();
		gachaManyNumber = gachaMany.GetComponent<GachaManyNumber>();
		canvas.enabled = false;
	}

	protected override void SetView(GachaUserData gachaUserData)
	{
		if (gachaUserData.gachaType == GachaMaster.GachaType.Medal){
			OpenView(gachaUserData);
		}
	}

	private void OpenView(GachaUserData gachaUserData){
		executionOn.SetActive(false);
		canvas.enabled = true;

		// This class never reactivates the object after this.
		if (!gachaUserData.isGachaExec) {
			this.gameObject.SetActive(false);
			return;
		}

		executionOn.SetActive(true);

		textGachaMedal.text = gachaUserData.gachaPrice.ToString();

		if (gachaUserData.IsGachaMany()){
			gachaMany.SetActive(true);
			// When the multi-draw button is shown, the single-draw button moves 110 units left to
			// make room; otherwise it is centered.
			gachaOnce.transform.localPosition = new Vector3(-110f, 0f, 0f);

			textGachaMedalMany.text = gachaUserData.gachaManyPrice.ToString();
			gachaManyNumber.SetGachaManyNumber(gachaUserData.gachaManyLastCount);
			gachaManyNumber.GetComponent<Button>().enabled = true;
			gachaManyNumber.GetComponent<Image>().raycastTarget = true;
		}else{
			gachaMany.SetActive(false);
			gachaOnce.transform.localPosition = new Vector3(0f, 0f, 0f);
		}
	}
}
