/*
 * Runs a sort dialog for either the cosplay list or the supporter list, where the player picks a
 * tab (Alone or Battle), one skill category and an owned-only toggle. Draw is the entry point: it
 * loads the saved choices for the current sort type, scans master data to find which categories
 * the effects of that type can produce, and disables category buttons that none of them can. It
 * then repaints the tab and category sprites. Clicks on tabs and categories update enableTab and
 * enableCategory and repaint through setSortTab and setSortSkill. OK saves the three choices to
 * GamePlayerPrefs and fires delegateClickRefresh, while Close fires delegateClickClose and saves
 * nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class SortChange : DialogBase
{
	/// <summary>
	/// Selects both the master table scanned for effects and the GamePlayerPrefs keys used to load
	/// and save the choices.
	/// </summary>
	public enum SortType
	{
		Cosplay,	// コスプレの並べ替え
		Supporter,	// おともの並べ替え
	}

	/// <summary>
	/// Invoked only from the Close override, not when the dialog is dismissed through OK.
	/// </summary>
	public delegate void DelegateClickClose();
	public DelegateClickClose delegateClickClose;

	/// <summary>
	/// Invoked only from OnClickOk, after SaveDefaultSort has run.
	/// </summary>
	public delegate void DelegateClickRefresh();
	public DelegateClickRefresh delegateClickRefresh;

	protected SortType sortType = SortType.Cosplay;
	
	/// <summary>
	/// The numeric values are persisted: SaveDefaultSort writes the int and SetDefaultSort casts it
	/// back, so these numbers must stay stable.
	/// </summary>
	public enum TabKind
	{
		Alone = 0,
		Battle = 1
	}
	/// <summary>
	/// Current selections start as Alone and All, and SetDefaultSort overwrites them when saved
	/// values exist.
	/// </summary>
	protected TabKind enableTab=TabKind.Alone;
	protected EffectView.Category enableCategory=EffectView.Category.All;


	/// <summary>
	/// Filled in Awake with one button per category and per tab; every enable and repaint pass
	/// walks these dictionaries.
	/// </summary>
	protected Dictionary<EffectView.Category,UIButton> dictBtnSortSkill;
	protected Dictionary<TabKind,UIButton> dictBtnSortTab;
	
	/// <summary>
	/// Used as sets: a key is present when at least one effect reachable from the current sort type
	/// falls in that category for that tab. Only ContainsKey and Count are read, never the bool
	/// value.
	/// </summary>
	private Dictionary<EffectView.Category,bool> categoryAlone=new Dictionary<EffectView.Category, bool>();
	private Dictionary<EffectView.Category,bool> categoryBattle=new Dictionary<EffectView.Category, bool>();
	/// <summary>
	/// Set to 6 in Awake; once a set holds this many keys, the scan in SetEnableCategoryInfo stops
	/// adding to it.
	/// </summary>
	private int categoryCountAll;

	protected UIToggle uiToggle;

	/// <summary>
	/// Every FindChild path must exist in the dialog's hierarchy, because a missing child returns
	/// null and the GetComponent call on it fails.
	/// </summary>
	protected override void Awake()
	{
		dictBtnSortTab=new Dictionary<TabKind, UIButton>();
		dictBtnSortTab[TabKind.Alone]=transform.FindChild("BG/Box/Alone").GetComponent<UIButton>();
		dictBtnSortTab[TabKind.Battle]=transform.FindChild("BG/Box/Battle").GetComponent<UIButton>();
		UIEventListener.Get(dictBtnSortTab[TabKind.Alone].transform.gameObject).onClick = OnClickSortTabAlone;
		UIEventListener.Get(dictBtnSortTab[TabKind.Battle].transform.gameObject).onClick = OnClickSortTabBattle;

		categoryCountAll=6;
		dictBtnSortSkill=new Dictionary<EffectView.Category, UIButton>();
		dictBtnSortSkill[EffectView.Category.All]=transform.FindChild("BG/Btnsortskill/All").GetComponent<UIButton>();
		dictBtnSortSkill[EffectView.Category.Score]=transform.FindChild("BG/Btnsortskill/Score").GetComponent<UIButton>();
		dictBtnSortSkill[EffectView.Category.Time]=transform.FindChild("BG/Btnsortskill/Time").GetComponent<UIButton>();
		dictBtnSortSkill[EffectView.Category.Guard]=transform.FindChild("BG/Btnsortskill/Defense").GetComponent<UIButton>();
		dictBtnSortSkill[EffectView.Category.Item]=transform.FindChild("BG/Btnsortskill/Item").GetComponent<UIButton>();
		dictBtnSortSkill[EffectView.Category.Probability]=transform.FindChild("BG/Btnsortskill/Probability").GetComponent<UIButton>();
		dictBtnSortSkill[EffectView.Category.Special]=transform.FindChild("BG/Btnsortskill/Special").GetComponent<UIButton>();
		UIEventListener.Get(dictBtnSortSkill[EffectView.Category.All].transform.gameObject).onClick=OnClickSortSkillAll;
		UIEventListener.Get(dictBtnSortSkill[EffectView.Category.Score].transform.gameObject).onClick=OnClickSortSkillScore;
		UIEventListener.Get(dictBtnSortSkill[EffectView.Category.Time].transform.gameObject).onClick=OnClickSortSkillTime;
		UIEventListener.Get(dictBtnSortSkill[EffectView.Category.Guard].transform.gameObject).onClick=OnClickSortSkillGuard;
		UIEventListener.Get(dictBtnSortSkill[EffectView.Category.Item].transform.gameObject).onClick=OnClickSortSkillItem;
		UIEventListener.Get(dictBtnSortSkill[EffectView.Category.Probability].transform.gameObject).onClick=OnClickSortSkillProbability;
		UIEventListener.Get(dictBtnSortSkill[EffectView.Category.Special].transform.gameObject).onClick=OnClickSortSkillSpecial;

		// Clicking the toggle only plays a sound here; its value is read from uiToggle when
		// saving.
		GameObject sObj=transform.FindChild("BG/Box2/Toggle").gameObject;
		UIEventListener.Get(sObj).onClick=toggleSelectSE;
		uiToggle = sObj.GetComponent<UIToggle>();
	}
	public void toggleSelectSE(GameObject go)
	{
		AudioPlayer.PlaySingleSE("Select");
	}

	/// <summary>
	/// Builds categoryAlone and categoryBattle in two passes. The first maps every effect_base id
	/// to the categories of its effect views. The second walks the cosplay or supporter effect
	/// table and adds the categories of each referenced effect to the battle or alone set. Zero ids
	/// are skipped, and each id is expanded at most once per set.
	/// </summary>
	private void SetEnableCategoryInfo()
	{
		List<Dictionary<string, string>> effectBaseList=GameData.masterData.GetList("effect_base");
		Dictionary<int, List<EffectView.Category>> dictEffectCategory=new Dictionary<int, List<EffectView.Category>>();
		List<EffectView> lstEffectView=new List<EffectView>();
		List<EffectView.Category> lstCategory=new List<EffectView.Category>();
		
		int battle_category_id_over=EffectView.GetBattleCategoryIdOver();

		foreach (EffectBase effectBase in effectBaseList)
		{
			lstCategory=new List<EffectView.Category>();

			lstEffectView=effectBase.GetListEffectView();
			foreach(EffectView effectView in lstEffectView)
			{
				// Ids above battle_category_id_over have that value subtracted, which folds them
				// onto the same Category values as the lower ids; with an offset of 100, both id
				// 103 and id 3 map to 3.
				int categoryId=effectView.category_id>battle_category_id_over?effectView.category_id-battle_category_id_over:effectView.category_id;
				
				lstCategory.Add((EffectView.Category)categoryId);
			}
			// A later effect_base row with the same id replaces the earlier list.
			dictEffectCategory[(int)effectBase.effect_id]=lstCategory;
		}

		
		List<Dictionary<string, string>> effectList;
		Dictionary<int,int> dictEffectsAlone=new Dictionary<int, int>();
		Dictionary<int,int> dictEffectsBattle=new Dictionary<int, int>();
		List<int> effectIdList=null;
		switch(sortType){
		case SortType.Cosplay:
		{
			effectList = GameData.masterData.GetList("cosplay_effect");
			foreach (CosplayEffect data in effectList)
			{
				if(data.effect_id==0) continue;
				// A cosplay effect counts toward exactly one tab, chosen by isBattleEffect.
				if(data.isBattleEffect()){
					// Skip when the set is already full or this effect id was already expanded.
					if(categoryBattle.Count==categoryCountAll) continue;
					if(dictEffectsBattle.ContainsKey(data.effect_id)) continue;
					// dictEffectCategory must hold every effect_id referenced here, or the lookup
					// throws KeyNotFoundException.
					foreach(EffectView.Category effect_category in dictEffectCategory[data.effect_id]){
						categoryBattle[effect_category]=true;
					}
					dictEffectsBattle[data.effect_id]=1;
				}else{
					if(categoryAlone.Count==categoryCountAll) continue;
					if(dictEffectsAlone.ContainsKey(data.effect_id)) continue;
					foreach(EffectView.Category effect_category in dictEffectCategory[data.effect_id]){
						categoryAlone[effect_category]=true;
					}
					dictEffectsAlone[data.effect_id]=1;
				}
			}
			break;
		}
		case SortType.Supporter:
		{
			effectList = GameData.masterData.GetList("supporter_effect");
			foreach (SupporterEffect data in effectList)
			{
				// A supporter row can feed both tabs: its battle effect ids go to categoryBattle
				// and its ordinary effect ids to categoryAlone, and each list is checked on its
				// own.
				if(categoryBattle.Count!=categoryCountAll){
					effectIdList=data.BattleEffectIdList();
					foreach(int effect_id in effectIdList){
						if(effect_id==0) continue;
						if(dictEffectsBattle.ContainsKey(effect_id)) continue;
						foreach(EffectView.Category effect_category in dictEffectCategory[effect_id]){
							categoryBattle[effect_category]=true;
						}
						dictEffectsBattle[effect_id]=1;
					}
				}
				if(categoryAlone.Count!=categoryCountAll){
					effectIdList=data.EffectIdList();
					foreach(int effect_id in effectIdList){
						if(effect_id==0) continue;
						if(dictEffectsAlone.ContainsKey(effect_id)) continue;
						foreach(EffectView.Category effect_category in dictEffectCategory[effect_id]){
							categoryAlone[effect_category]=true;
						}
						dictEffectsAlone[effect_id]=1;
					}
				}
			}	
			break;
		}
		}
		// All is always marked available in both tabs, so its button stays enabled and remains a
		// valid fallback selection.
		categoryAlone[EffectView.Category.All]=true;
		categoryBattle[EffectView.Category.All]=true;
	}

	/// <summary>
	/// Turns each category button's BoxCollider and UIButton on or off depending on whether the
	/// active tab's set contains that category. If the selected category is not available in this
	/// tab, the selection falls back to All, which also repaints the category sprites.
	/// </summary>
	void SetEnableCategory()
	{
		foreach(KeyValuePair<EffectView.Category,UIButton> pair_item in dictBtnSortSkill)
		{
			if(pair_item.Key==EffectView.Category.Other) continue;
			bool is_enable_category=false;
			if(enableTab==TabKind.Battle)
			{
				if(categoryBattle.ContainsKey(pair_item.Key)){
					is_enable_category=true;
				}else if(enableCategory==pair_item.Key){
					setSortSkill(EffectView.Category.All);
				}
			}else{
				if(categoryAlone.ContainsKey(pair_item.Key)){
					is_enable_category=true;
				}else if(enableCategory==pair_item.Key){
					setSortSkill(EffectView.Category.All);
				}
			}
			pair_item.Value.transform.GetComponent<BoxCollider>().enabled=is_enable_category;
			pair_item.Value.enabled=is_enable_category;
		}
	}

	/// <summary>
	/// 描画
	/// </summary>
	public void Draw(SortType sortType_)
	{
		// Order matters: saved choices must load before the availability sets are built and
		// applied, because SetEnableCategory may reset a saved category the tab cannot offer, and
		// the sprites are painted last from the final state.
		sortType=sortType_;

		SetDefaultSort();
		SetEnableCategoryInfo();
		SetEnableCategory();
		SetLabel();
		// ChangeBtnSotrtTab repeats SetEnableCategory and already ends with ChangeBtnSotrtSkill,
		// so the next call repaints the same state again.
		ChangeBtnSotrtTab();
		ChangeBtnSotrtSkill();

		// Handlers are attached on every Draw; assigning onClick replaces any earlier handler
		// instead of adding another.
		UIEventListener.Get(transform.FindChild("BG/ButtonClose").gameObject).onClick=Close;
		
		UIEventListener.Get(transform.FindChild("BG/ButtonOk").gameObject).onClick=OnClickOk;

	}
	/// <summary>
	/// Label1's text depends on the sort type, while Label2 shows the same note for both; each
	/// string is passed through L10n.Get.
	/// </summary>
	private void SetLabel(){
		UILabel label1=transform.FindChild("BG/Box2/Label1").GetComponent<UILabel>();
		UILabel label2=transform.FindChild("BG/Box2/Label2").GetComponent<UILabel>();

		switch(sortType){
		case SortType.Cosplay:
			label1.text=L10n.Get("所持コスプレのみ表示する");
			break;
		case SortType.Supporter:
			label1.text=L10n.Get("所持おとものみ表示する");
			break;
		}
		label2.text=L10n.Get("※NEWコスプレ • おともは常に表示されます。");
	}
	/// <summary>
	/// Reads the saved category, tab and owned-only toggle for the current sort type. Each value is
	/// applied only if its key exists; otherwise the field keeps its current value. The int.Parse
	/// and bool.Parse calls match the formats SaveDefaultSort writes.
	/// </summary>
	protected virtual void SetDefaultSort()
	{
		switch(sortType){
		case SortType.Cosplay:{
			if(GamePlayerPrefs.KeyExists(GamePlayerPrefs.SortCosplaySkill)){
				int setCategoryId=int.Parse(GamePlayerPrefs.Get(GamePlayerPrefs.SortCosplaySkill));
				enableCategory=(EffectView.Category)setCategoryId;
			}
			if(GamePlayerPrefs.KeyExists(GamePlayerPrefs.SortCosplayTab)){
				int setTabId=int.Parse(GamePlayerPrefs.Get(GamePlayerPrefs.SortCosplayTab));
				enableTab=(TabKind)setTabId;
			}
			if(GamePlayerPrefs.KeyExists(GamePlayerPrefs.SortCosplayOnlyHas)){
				bool isHasOnly=bool.Parse(GamePlayerPrefs.Get(GamePlayerPrefs.SortCosplayOnlyHas));
				uiToggle.value=isHasOnly;
			}
			break;
		}
		case SortType.Supporter:{
			if(GamePlayerPrefs.KeyExists(GamePlayerPrefs.SortSupporterSkill)){
				int setCategoryId=int.Parse(GamePlayerPrefs.Get(GamePlayerPrefs.SortSupporterSkill));
				enableCategory=(EffectView.Category)setCategoryId;
			}
			if(GamePlayerPrefs.KeyExists(GamePlayerPrefs.SortSupporterTab)){
				int setTabId=int.Parse(GamePlayerPrefs.Get(GamePlayerPrefs.SortSupporterTab));
				enableTab=(TabKind)setTabId;
			}
			if(GamePlayerPrefs.KeyExists(GamePlayerPrefs.SortSupporterOnlyHas)){
				bool isHasOnly=bool.Parse(GamePlayerPrefs.Get(GamePlayerPrefs.SortSupporterOnlyHas));
				uiToggle.value=isHasOnly;
			}
			break;
		}
		}
	}
	/// <summary>
	/// Picks one of three sprites per category button: the plain one for the selected category, the
	/// _gray one for a category the active tab cannot offer, and the _off one otherwise. The number
	/// is the category value divided by ten, so a category worth 30 uses sort_skill_3,
	/// sort_skill_3_gray or sort_skill_3_off.
	/// </summary>
	void ChangeBtnSotrtSkill()
	{
		foreach(KeyValuePair<EffectView.Category,UIButton> pair_item in dictBtnSortSkill)
		{
			int categoryDivision=(int)pair_item.Key/10;
			string sSpriteSortSkill=string.Format("sort_skill_{0}_off",categoryDivision);

			if(pair_item.Key==enableCategory)
			{
				sSpriteSortSkill=string.Format("sort_skill_{0}",categoryDivision);
			}
			else if(enableTab==TabKind.Battle)
			{
				if(!categoryBattle.ContainsKey(pair_item.Key)){
					sSpriteSortSkill=string.Format("sort_skill_{0}_gray",categoryDivision);
				}
			}
			else
			{
				if(!categoryAlone.ContainsKey(pair_item.Key)){
					sSpriteSortSkill=string.Format("sort_skill_{0}_gray",categoryDivision);
				}
			}

			pair_item.Value.transform.FindChild("Background").GetComponent<UISprite>().spriteName=sSpriteSortSkill;
			// All four UIButton state sprites get the same name, so hovering or pressing does not
			// swap the image.
			pair_item.Value.hoverSprite =pair_item.Value.pressedSprite =pair_item.Value.disabledSprite =pair_item.Value.normalSprite=sSpriteSortSkill;
		}
	}
	/// <summary>
	/// Repaints only when the selection changes; clicking the category that is already selected
	/// does nothing.
	/// </summary>
	void setSortSkill(EffectView.Category setCategory)
	{
		if(enableCategory!=setCategory){
			enableCategory=setCategory;
			ChangeBtnSotrtSkill();
		}
	}

	public void OnClickSortSkillAll(GameObject go)
	{
		setSortSkill(EffectView.Category.All);
	}
	public void OnClickSortSkillScore(GameObject go)
	{
		setSortSkill(EffectView.Category.Score);
	}
	public void OnClickSortSkillTime(GameObject go)
	{
		setSortSkill(EffectView.Category.Time);
	}
	public void OnClickSortSkillGuard(GameObject go)
	{
		setSortSkill(EffectView.Category.Guard);
	}
	public void OnClickSortSkillItem(GameObject go)
	{
		setSortSkill(EffectView.Category.Item);
	}
	public void OnClickSortSkillProbability(GameObject go)
	{
		setSortSkill(EffectView.Category.Probability);
	}
	public void OnClickSortSkillSpecial(GameObject go)
	{
		setSortSkill(EffectView.Category.Special);
	}

	/// <summary>
	/// Re-applies button enabling for the newly active tab first, since that may reset the selected
	/// category to All, then paints the tab sprites and finally the category sprites.
	/// </summary>
	void ChangeBtnSotrtTab()
	{
		SetEnableCategory();
		
		foreach(KeyValuePair<TabKind,UIButton> pair_item in dictBtnSortTab)
		{
			string tabName1;
			string tabName2;
			switch(pair_item.Key){
			case TabKind.Battle:
				tabName1="tab_sortbattle_jp";
				tabName2="tab_sortbattle_off_jp";
				break;
			default:
				tabName1="tab_sortalone1_jp";
				tabName2="tab_sortalone_off_jp";
				break;
			}
			// The active tab gets its "on" sprite and the other tab gets its _off sprite.
			string sSpriteTab=(pair_item.Key==enableTab)?tabName1:tabName2;
			
			pair_item.Value.transform.FindChild("Background").GetComponent<UISprite>().spriteName=sSpriteTab;
			pair_item.Value.hoverSprite =pair_item.Value.pressedSprite =pair_item.Value.disabledSprite =pair_item.Value.normalSprite=sSpriteTab;
		}

		ChangeBtnSotrtSkill();
	}
	/// <summary>
	/// No repaint happens when the tab is unchanged.
	/// </summary>
	void setSortTab(TabKind tabKind)
	{
		if(enableTab!=tabKind){
			enableTab=tabKind;
			ChangeBtnSotrtTab();
		}
	}
	public void OnClickSortTabAlone(GameObject go)
	{
		setSortTab(TabKind.Alone);
	}
	public void OnClickSortTabBattle(GameObject go)
	{
		setSortTab(TabKind.Battle);
	}
	/// <summary>
	/// Writes the category and tab as integers and the toggle as true or false, the forms
	/// SetDefaultSort parses back.
	/// </summary>
	protected virtual void SaveDefaultSort()
	{
		switch(sortType){
		case SortType.Cosplay:{
			GamePlayerPrefs.Save(GamePlayerPrefs.SortCosplaySkill,((int)enableCategory).ToString());
			GamePlayerPrefs.Save(GamePlayerPrefs.SortCosplayTab,((int)enableTab).ToString());
			GamePlayerPrefs.Save(GamePlayerPrefs.SortCosplayOnlyHas,uiToggle.value?"true":"false");
			break;
		}
		case SortType.Supporter:{
			GamePlayerPrefs.Save(GamePlayerPrefs.SortSupporterSkill,((int)enableCategory).ToString());
			GamePlayerPrefs.Save(GamePlayerPrefs.SortSupporterTab,((int)enableTab).ToString());
			GamePlayerPrefs.Save(GamePlayerPrefs.SortSupporterOnlyHas,uiToggle.value?"true":"false");
			break;
		}
		}
	}

	/// <summary>
	/// OKボタン
	/// </summary>
	public void OnClickOk(GameObject go)
	{
		// Saving happens before the refresh callback. base.Close is called directly, so this path
		// skips the overridden Close along with its close callback and voice.
		SaveDefaultSort();

		if (delegateClickRefresh != null)
			delegateClickRefresh();

		base.Close(go);
	}
	
	/// <summary>
	/// Close
	/// </summary>
	public override void Close(GameObject go)
	{
		// Fires delegateClickClose and plays a random closing voice before the base class closes
		// the dialog; the chosen settings are not saved.
		if (delegateClickClose != null)
			delegateClickClose();

		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);

		base.Close(go);
	}
}
