/*
 * Supplies the speech bubble text for the galaxy event tutorial pages on top of TutorialBase.
 * Awake finds the label before the base setup runs, and ClickNextEvent puts the localized line for
 * the page index into it.
 */
using UnityEngine;
using System.Collections.Generic;

public class GalaxyTutorial : TutorialBase
{
	UILabel labelWord;

	Dictionary<int, string> words = new Dictionary<int, string> ()
	{
		{ 1, "[611c05]絵本の世界で[ff1531]『おにUFO』[-]をげきたいね！\n" +
			 "しんちゃん！無事にもどってきてね・・・！[-]" },

		{ 2, "[611c05]ファイヤーモード中は[ff1531]『てきにむてき』[-]だったわね！\n" +
			 "[ff1531]『UFOpt』[-]は助けてもらった人たちからのお礼よ！[-]" },

		{ 3, "[611c05][ff1531]『UFOpt』[-]をたくさん集めて[ff1531]『スペシャルごほうび』[-]ゲットよ！[-]" },

		{ 4, "[611c05][ff1531]『トクベツボーナス』[-]スキルをもったコスプレは\n" +
			 "[ff1531]『プレミアムコスプレガチャ』[-]でゲットできるのね！[-]" },

		{ 5, "[611c05][ff1531]『ともだち』[-]になると[ff1531]『バッグ』[-]も送りあえるし、いいことだらけね！\n" +
			 "[ff1531]みんなで協力[-]してたくさんUFOをげきたいしましょう！[-]" }
	};

	protected override void Awake()
	{
		labelWord = this.transform.FindChild("blowoff/text").GetComponent<UILabel>();

		base.Awake();
	}

	/// <summary>
	/// Pages 1 to 5 have lines. Any other index empties the label instead of leaving the previous
	/// page's text.
	/// </summary>
	protected override void ClickNextEvent(int index)
	{
		if (words.ContainsKey(index))
		{
			labelWord.text = L10n.Get(words[index]);
		}
		else
		{
			labelWord.text = string.Empty;
		}
	}

	protected override void ClickLastEvent()
	{
		base.ClickLastEvent();
	}
}
