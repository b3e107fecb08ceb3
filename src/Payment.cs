/// <summary>
/// 決済キャンセル：ダイアログ
/// </summary>
using UnityEngine;

/// <summary>
/// Dialog whose only behavior is the ButtonClose click calling Close; Start and Update are
/// overridden with empty bodies, so the base versions of those methods do not run.
/// </summary>
public class Payment : DialogBase {
	
	protected override void Awake() {

		var closeButton = gameObject.transform.FindChild("ButtonClose").gameObject;
		UIEventListener.Get(closeButton).onClick = Close;

	}

	protected override void Start () {}
	
	protected override void Update () {}

}
