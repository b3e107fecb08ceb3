/*
 * Medal counterpart of the coin button: a click sends the configured gacha exec type to the medal
 * confirmation topic.
 */
using UnityEngine;
using UnityEngine.UI;
using Kuchen;

/*
 * メダルガチャボタンのパーツ
 */
public class PartsButtonGachaMedal : ButtonBase
{
	public GachaController.GachaTypeExec gachaTypeExec;

	protected override string onClickTopic { 
		get { 
			return "Gacha.OpenModal.GachaConfirmMedal"; 
		} 
	}

	protected override void OnClick()
	{
		this.Publish<GachaController.GachaTypeExec>(onClickTopic, gachaTypeExec);
	}
}
