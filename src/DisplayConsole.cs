/*
 * Draws a box with a text label near the top-right of the screen through immediate-mode GUI while
 * show is true, and removes itself in non-debug builds.
 */
using UnityEngine;

public class DisplayConsole : MonoBehaviour
{
	// 表示フラグ
	public bool show = false;

	// コンソール全体の幅
	public float width = 396;

	// コンソール全体の高さ
	public float height = 632;

	// コンソールの枠描画用Rect.
	Rect board = new Rect(0.0f, 0.0f, 1.0f, 1.0f);

	// コンソールのテキスト描画用エリア.
	Rect textArea = new Rect(0.0f, 0.0f, 1.0f, 1.0f);

	// コンソールに表示するテキスト
	string text__ = string.Empty;
	public string text
	{
		private get
		{
			return text__;
		}
		set
		{
			if (!text__.Equals(value))
			{
				text__ = value;
			}
		}
	}

	// 開始時の処理
	void Start()
	{
		// オンラインのリリース版では非表示になる。
		if (!Debug.isDebugBuild)
		{
			Destroy(this);
			return;
		}

		ResetRect();
	}

	// コンソールの描画
	void OnGUI()
	{
		if (!show)
		{
			return;
		}

		GUI.Box(board, string.Empty);
		GUI.Label(textArea, text);
	}

	public void ResetRect()
	{
		// Width and height are read only here, so later size or screen changes need another call;
		// with Screen.width 1080 and width 520, the box starts at x 556 and the text at x 560.
		board   = new Rect(Screen.width - width - 4f,  4f, width, height);
		textArea= new Rect(board.x + 4f, board.y + 4f, width - 4f, height - 4f);
	}
}
