/*
 * Closes when ButtonClose is clicked; Start and Update override the base with empty bodies.
 */
using UnityEngine;

public class News : DialogBase {
	protected override void Awake()
	{
		GameObject btnClose = gameObject.transform.FindChild("ButtonClose").gameObject;
		UIEventListener.Get(btnClose).onClick = Close;
	}
	
	protected override void Start ()
	{
	}
	
	protected override void Update ()
	{
	}
}
