/*
 * Shows a localized login-progress message on a child label and animates trailing dots. Every 20
 * frames one dot is added, and on the fourth tick the base text is redrawn, which clears the dots.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadingStatus : MonoBehaviour
{
	private int loginProgress;

	private bool viewChange;
	private string viewText;

	protected Dictionary<int, string> status = new Dictionary<int, string> {
		{0, string.Empty},
		{1, "ログイン準備中"},
		{2, "ユーザデータ確認中"},
		{3, "ゲームデータ確認中"},
		{4, "更新確認中"},
		{5, "ゲーム開始準備中"},
		{6, "データチェック中"},
	};

	private UILabel labelText;

	private int cnt;
	private int increment;

	protected void DisplayBoxTransform() {
		gameObject.transform.localPosition = new Vector3(0,-180,0);
	}

	void Start () {
		loginProgress = 0;
		viewChange = true;

		labelText = gameObject.transform.FindChild( "Label" ).GetComponent<UILabel>();

		DisplayBoxTransform ();
	}
	
	void Update () {
		if( viewChange )
		{
			Display();

			viewChange = false;
		}

		if( ++cnt >= 20)
		{
			cnt = 0;
			if( ++increment > 3)
			{
				increment = 0;
				viewChange = true;
			}
			else
			{
				// Progress 0 shows an empty label and gets no dots.
				if( loginProgress == 0 ) return;

				labelText.text += ".";
			}
		}
	}

	private void Display()
	{
		// Status keys run from 0 to 6. A progress of 7 steps back to 6 and stays there, while
		// values further out still miss after the single step back, and the lookup throws.
		if (!status.ContainsKey( loginProgress )) {
			loginProgress = loginProgress - 1;
		}

		labelText.text = loginProgress == 0 ? string.Empty : L10n.Get( status[loginProgress] );
	}

	public void UpdateProgress( int progress )
	{
		loginProgress = progress;
		viewChange = true;
	}
}
