/*
 * The condition is the isAndroid field's value alone.
 */
using UnityEngine;

public class VisibleConditionsDevice : AVisibleConditions
{
	public bool isIOS = true;
	public bool isAndroid = true;

	protected override bool IsVisibleCondition()
	{
		return isAndroid;
	}
}
