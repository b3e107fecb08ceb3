/*
 * Shows the local player's own ID in the not-found panel's label on wake.
 */
using UnityEngine;

public class FriendNotFound : MonoBehaviour {
	private void Awake()
	{
		UILabel playerID = transform.FindChild("CodeBG/ID").GetComponent<UILabel>();
		playerID.text = GameData.userData.GetString(Api.Key.PlayerID);
	}
}
