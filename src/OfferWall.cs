/*
 * Closes when ButtonClose is clicked; Start overrides the base with an empty body.
 */
using UnityEngine;

public class OfferWall : DialogBase {
	protected override void Awake()
	{
		GameObject btnClose = gameObject.transform.FindChild("ButtonClose").gameObject;
		UIEventListener.Get(btnClose).onClick = Close;
	}
	
	protected override void Start ()
	{
	}
}
