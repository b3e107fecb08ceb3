/*
 * Button part that, on click, publishes its configured gacha exec type on the coin confirmation
 * topic.
 */
using UnityEngine;
using UnityEngine.UI;
using Kuchen;

/*
 * コインガチャボタンのパーツ
 */
public class PartsButtonGachaCoin : ButtonBase
{
	public GachaController.GachaTypeExec gachaTypeExec;

	protected override string onClickTopic { 
		get { 
			return "Gacha.OpenModal.GachaConfirmCoin"; 
		} 
	}

	protected override void OnClick()
	{
		this.Publish<GachaController.GachaTypeExec>(onClickTopic, gachaTypeExec);
	}
}
