/*
 * The condition is the tapjoy flag on GameData.adData.
 */
using UnityEngine;

public class VisibleConditionsOfferWall : AVisibleConditions
{
	protected override bool IsVisibleCondition()
	{
		return GameData.adData.tapjoy;
	}
}
