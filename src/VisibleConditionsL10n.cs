/*
 * The condition always returns false, so it is never visible.
 */
using UnityEngine;

public class VisibleConditionsL10n : AVisibleConditions 
{
	protected override bool IsVisibleCondition()
	{
		return false;
	}
}
