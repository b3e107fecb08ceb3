/*
 * Small dialog whose close and gacha buttons are wired in Awake.
 */
using UnityEngine;

public class Costume : DialogBase {

	protected override void Awake()
	{
		GameObject close = gameObject.transform.FindChild("ButtonClose").gameObject;
		UIEventListener.Get(close).onClick = Close;

		GameObject gacha = gameObject.transform.FindChild("ButtonGacha").gameObject;
		UIEventListener.Get(gacha).onClick = this.Gacha;

	}

	// Use this for initialization
	protected override void Start ()
	{
	}

	// Update is called once per frame
	protected override void Update ()
	{
	}

	/// <summary>
	/// Opens the Gacha dialog on the PanelMenu object first, then closes this dialog, whose panel
	/// base.Close destroys.
	/// </summary>
	public void Gacha(GameObject go)
	{
		GameObject glovalNavi = GameObject.Find("PanelMenu");

		DialogController.Open(glovalNavi, "Gacha", false);
		base.Close(go);
	}

	public override void Close(GameObject go)
	{
		base.Close(go);
	}

}
