/*
 * Shows one sort button for each supporter rarity that appears in the master data. Awake first
 * hides all five buttons, then groups supporter_base rows by "rare", turns back on the button for
 * each rarity found, and lets the UIGrid lay the buttons out again.
 */
using UnityEngine;
using System.Linq;

public class SupporterGridRare : MonoBehaviour {
	//UnityオブジェクトにAttachedする
	//=========================================================
	void Awake () { 
		InitializeButton();
		SetButton();
	}
	
	//計算/描画/メソッド
	//=========================================================
	void InitializeButton(){
		SetViewButton(SupporterBase.Rare.N, false);
		SetViewButton(SupporterBase.Rare.R, false);
		SetViewButton(SupporterBase.Rare.SR, false);
		SetViewButton(SupporterBase.Rare.SSR, false);
		SetViewButton(SupporterBase.Rare.SP, false);
	}
	
	void SetButton(){
		var grid = GetComponent<UIGrid>();
		var list = GameData.masterData.GetList("supporter_base")
			.Select(x => x["rare"].ToInt()).GroupBy(x => x).ToList();
		// With no master rows, every button stays hidden and the grid is not moved.
		if(list.Count == 0){
			return;
		}
		
		// Five groups means every rarity is present, so the grid shifts further left, to x -240
		// instead of -200.
		if(list.Count == 5){
			grid.transform.localPosition = new Vector3(-240f, 0f);
		}else{
			grid.transform.localPosition = new Vector3(-200f, 0f);
		}

		foreach (var gp in list) {
			SetViewButton((SupporterBase.Rare)gp.Key, true);
		}
		grid.Reposition();
	}
	
	void SetViewButton(SupporterBase.Rare rare, bool isView){
		switch (rare) {
		// A rarity value outside these five cases matches no child and is ignored.
		case SupporterBase.Rare.N: transform.FindChild("SortRareN").gameObject.SetActive(isView); break;
		case SupporterBase.Rare.R: transform.FindChild("SortRareR").gameObject.SetActive(isView); break;
		case SupporterBase.Rare.SR: transform.FindChild("SortRareSR").gameObject.SetActive(isView); break;
		case SupporterBase.Rare.SSR: transform.FindChild("SortRareSSR").gameObject.SetActive(isView); break;
		case SupporterBase.Rare.SP: transform.FindChild("SortRareSP").gameObject.SetActive(isView); break;
		}
	}
}
