/*
 * Entry dialog for data transfer. It sets two localized explanation texts and wires three buttons.
 * Output opens the dialog that issues a transfer code, Input opens the dialog for entering one,
 * and the close button calls Close. Both open buttons play the Select sound first.
 */
using UnityEngine;

public class DataMigrationTop:DialogBase {
	protected override void Awake(){
		//テキスト取得
		var datamigrationDesctiptionText = transform.FindChild("BG/inner/Label1").GetComponent<UILabel> ();          
		var datamigrationExplanationText = transform.FindChild("BG/inner/Label2").GetComponent<UILabel> ();           
		datamigrationDesctiptionText.text = L10n.Get("スマホを変える前に「ひきつぎコードを発行」しておくと、\n" +
			                                             "新しいスマホでも同じデータでプレイができるゾ！");
		datamigrationExplanationText.text = L10n.Get ("※複数のスマホから同時に同じデータを遊ぶことはできないよ！");
		
		//各ボタン取得
		var dataMigrationOutputButton = transform.FindChild ("BG/inner/Btn/OutputButton").gameObject;
		var dataMigrationInputButton = transform.FindChild ("BG/inner/Btn/InputButton").gameObject;
		var closeButton = transform.FindChild ("BG/ButtonClose").gameObject;

		UIEventListener.Get (dataMigrationOutputButton).onClick = OnClickOutput;
		UIEventListener.Get (dataMigrationInputButton).onClick = OnClickInput;
		UIEventListener.Get (closeButton).onClick = Close;
	}
	
	public void OnClickOutput(GameObject go)
	{
		AudioPlayer.PlaySingleSE("Select");

		// This dialog is passed as the parent, so the Output and Input dialogs open on top of it,
		// and it stays open underneath.
		DialogController.Open (this.gameObject, "Option/DataMigration/DataMigrationOutput", false);

	}
	
	public void OnClickInput(GameObject go)
	{
		AudioPlayer.PlaySingleSE("Select");

		DialogController.Open (this.gameObject, "Option/DataMigration/DataMigrationInput", false);

	}

}
