/*
 * A GachaPayment subclass whose Start and Update methods are empty.
 */
using UnityEngine;

public class L10nGachaPayment : GachaPayment
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
