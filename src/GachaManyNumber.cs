using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Number on a gacha button or result row: the draw count of a bundle draw, or a cosplay level.
/// </summary>
public class GachaManyNumber : MonoBehaviour
{
	[SerializeField] private Text textNumber;

	public void SetGachaManyNumber(int number)
	{
		textNumber.text = number.ToString();
	}
}
