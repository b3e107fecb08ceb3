using UnityEngine;

/// <summary>
/// Adds up the scores of the sweets registered under it. When the last registered sweet is counted
/// down, it awards the positive total as "SweetsSetBonus" and adds the sweet count.
/// </summary>
public class SweetsSetController : MonoBehaviour
{
	private int bonusScore;
	private int countChild;
	private int sweetsCount;

	void OnDisable()
	{
		bonusScore = 0;
		countChild = 0;
		sweetsCount = 0;
	}

	public void CountUpChild(int score)
	{
		bonusScore += score;
		++countChild;
		sweetsCount++;
	}

	public void CountDownChild()
	{
		--countChild;
		if (countChild == 0)
		{
			if (bonusScore > 0)
			{
				RunCommon.scene.AddScore((int)bonusScore, "SweetsSetBonus");
				RunCommon.scene.AddSweetsCount (sweetsCount);
			}
			sweetsCount = 0;
		}
	}
}
