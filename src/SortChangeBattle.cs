/*
 * Works the same as SortChange, but loads and saves its category, tab and owned-only choices under
 * a separate set of SortBattle GamePlayerPrefs keys, so it remembers its own sort apart from the
 * base dialog's. All scanning, enabling and painting are inherited unchanged; Draw calls the load
 * override at its start, and OnClickOk calls the save override before closing.
 */
using UnityEngine;

public class SortChangeBattle : SortChange
{
	/// <summary>
	/// Mirrors the base load for each sort type: a value is applied only when its key exists, and
	/// the parse formats match what SaveDefaultSort below writes.
	/// </summary>
	protected override void SetDefaultSort()
	{
		switch(sortType){
		case SortType.Cosplay:{
			if(GamePlayerPrefs.KeyExists(GamePlayerPrefs.SortBattleCosplaySkill)){
				int setCategoryId=int.Parse(GamePlayerPrefs.Get(GamePlayerPrefs.SortBattleCosplaySkill));
				enableCategory=(EffectView.Category)setCategoryId;
			}
			if(GamePlayerPrefs.KeyExists(GamePlayerPrefs.SortBattleCosplayTab)){
				int setTabId=int.Parse(GamePlayerPrefs.Get(GamePlayerPrefs.SortBattleCosplayTab));
				enableTab=(TabKind)setTabId;
			}
			if(GamePlayerPrefs.KeyExists(GamePlayerPrefs.SortBattleCosplayOnlyHas)){
				bool isHasOnly=bool.Parse(GamePlayerPrefs.Get(GamePlayerPrefs.SortBattleCosplayOnlyHas));
				uiToggle.value=isHasOnly;
			}
			break;
		}
		case SortType.Supporter:{
			if(GamePlayerPrefs.KeyExists(GamePlayerPrefs.SortBattleSupporterSkill)){
				int setCategoryId=int.Parse(GamePlayerPrefs.Get(GamePlayerPrefs.SortBattleSupporterSkill));
				enableCategory=(EffectView.Category)setCategoryId;
			}
			if(GamePlayerPrefs.KeyExists(GamePlayerPrefs.SortBattleSupporterTab)){
				int setTabId=int.Parse(GamePlayerPrefs.Get(GamePlayerPrefs.SortBattleSupporterTab));
				enableTab=(TabKind)setTabId;
			}
			if(GamePlayerPrefs.KeyExists(GamePlayerPrefs.SortBattleSupporterOnlyHas)){
				bool isHasOnly=bool.Parse(GamePlayerPrefs.Get(GamePlayerPrefs.SortBattleSupporterOnlyHas));
				uiToggle.value=isHasOnly;
			}
			break;
		}
		}
	}
	/// <summary>
	/// Stores enableCategory and enableTab as integers and the toggle as true or false.
	/// </summary>
	protected override void SaveDefaultSort()
	{
		switch(sortType){
		case SortType.Cosplay:{
			GamePlayerPrefs.Save(GamePlayerPrefs.SortBattleCosplaySkill,((int)enableCategory).ToString());
			GamePlayerPrefs.Save(GamePlayerPrefs.SortBattleCosplayTab,((int)enableTab).ToString());
			GamePlayerPrefs.Save(GamePlayerPrefs.SortBattleCosplayOnlyHas,uiToggle.value?"true":"false");
			break;
		}
		case SortType.Supporter:{
			GamePlayerPrefs.Save(GamePlayerPrefs.SortBattleSupporterSkill,((int)enableCategory).ToString());
			GamePlayerPrefs.Save(GamePlayerPrefs.SortBattleSupporterTab,((int)enableTab).ToString());
			GamePlayerPrefs.Save(GamePlayerPrefs.SortBattleSupporterOnlyHas,uiToggle.value?"true":"false");
			break;
		}
		}
	}
}
