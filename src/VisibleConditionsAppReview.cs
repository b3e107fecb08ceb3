/*
 * Visible only while GameData.isReviewAppVersion is false.
 */
using UnityEngine;

public class VisibleConditionsAppReview : AVisibleConditions
{
	protected override bool IsVisibleCondition()
	{
		return !GameData.isReviewAppVersion;
	}
}
