/*
 * On Awake, gets a Tapjoy placement from TapjoyManager.PlacementManu and passes it to a
 * ButtonOfferWall component added to this object.
 */
using UnityEngine;

public class ShopCoinGet : MonoBehaviour {

	public QuaveRio.Tapjoy.TapjoyPlacement.Placement placement;

	void Awake () {
		placement = QuaveRio.Tapjoy.TapjoyManager.PlacementManu();

		ButtonOfferWall button = gameObject.AddComponent<ButtonOfferWall>();
		button.placement = placement;
	}

}
