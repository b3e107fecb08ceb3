/*
 * Shows the owner's preformatted distance string on the top row of the daily challenge list.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardOwnerDailyChallenge : MonoBehaviour
{
	public Text textOwnerDistance;

	public void SetDistance( string distance )
	{
		textOwnerDistance.text = distance;
	}
}
