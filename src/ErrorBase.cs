/*
 * Common base for error dialogs. It holds retry and finish callbacks plus request details for the
 * caller, and on the first Update it sets the parent UIPanel's depth to 300. Both click handlers
 * run their callback if one is set, play the select sound and close.
 */
using System.Collections.Generic;
using UnityEngine;

public class ErrorBase : DialogBase
{
	public ClickRetry clickRetry;

	public ClickFinish clickFinish;

	public string sendUrl;

	public Dictionary<string, string> sendParams;

	public Dictionary<string, object> apiResult;

	public string errorCode;

	private bool setDepth;

	protected void SetDialogDepth(int depth = 300)
	{
		GameObject go = gameObject.transform.parent.gameObject;
		UIPanel panel = go.GetComponent<UIPanel>();
		panel.depth = depth;
	}

	protected override void Update()
	{
		// The flag limits this to the first frame; it needs a parent that carries a UIPanel.
		if (!setDepth)
		{
			SetDialogDepth();
			setDepth = true;
		}
	}

	public virtual void OnClickRetry(GameObject go)
	{
		if (clickRetry != null)
		{
			clickRetry();
		}
		AudioPlayer.PlaySingleSE("Select");
		Close(go);
	}

	public virtual void OnClickClose(GameObject go)
	{
		if (clickFinish != null)
		{
			clickFinish();
		}
		AudioPlayer.PlaySingleSE("Select");
		Close(go);
	}

	public virtual void View()
	{
	}
}
