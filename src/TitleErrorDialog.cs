using UnityEngine;

// TitleErrorDialogクラス：タイトル画面のエラー表示専用ダイアログに
// アタッチされるコンポーネント。
public class TitleErrorDialog : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{

	}

	/// <summary>
	/// Called from the dialog's button; always reloads the Title scene.
	/// </summary>
	public void ButtonPressed()
	{
		// タイトルに戻る
		SceneLoader.LoadLevel("Title", false);
	}

}
