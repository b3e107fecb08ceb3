/*
 * Specialises the shared supporter list for the pre-battle scene. It uses battle-specific sort
 * keys, a SortChangeBattle dialog in Supporter mode, a locked status view and the Battle status
 * tab by default. As with the cosplay list, Start finds PreBattleSceneController before
 * base.Start, and Close reports the supporter change to it before closing.
 */
using UnityEngine;

public class PreBtlOtomo : Otomo {
    
    private PreBattleSceneController sceneController;

    /// <summary>
    /// Follows the same default scheme as the cosplay list (skill 0, tab 1, only-has false, rare
    /// read only when saved) but has no try/catch. A stored value that does not parse therefore
    /// throws out of this method.
    /// </summary>
    protected override void SetSortDefault() {

        if (GamePlayerPrefs.KeyExists(GamePlayerPrefs.BattleSupporterSortRare)) {
            selectedRare = int.Parse(GamePlayerPrefs.Get(GamePlayerPrefs.BattleSupporterSortRare));
        }

        if (!GamePlayerPrefs.KeyExists(GamePlayerPrefs.SortBattleSupporterSkill)) {
            GamePlayerPrefs.Save(GamePlayerPrefs.SortBattleSupporterSkill, "0");
        }
        sortSkillCategory = int.Parse(GamePlayerPrefs.Get(GamePlayerPrefs.SortBattleSupporterSkill));

        if (!GamePlayerPrefs.KeyExists(GamePlayerPrefs.SortBattleSupporterTab)) {
            GamePlayerPrefs.Save(GamePlayerPrefs.SortBattleSupporterTab, "1");
        }
        sortSkillKind = int.Parse(GamePlayerPrefs.Get(GamePlayerPrefs.SortBattleSupporterTab));

        if (!GamePlayerPrefs.KeyExists(GamePlayerPrefs.SortBattleSupporterOnlyHas)) {
            GamePlayerPrefs.Save(GamePlayerPrefs.SortBattleSupporterOnlyHas, "false");
        }
        sortIsHas = bool.Parse(GamePlayerPrefs.Get(GamePlayerPrefs.SortBattleSupporterOnlyHas));
    }

    protected override void Start() {
        sceneController = GameObject.Find("PreBattleSceneController").GetComponent<PreBattleSceneController>();

        base.Start();
    }

    protected override void OpenSortChange() {

        GameObject targetChangeObj = DialogController.Open(this.gameObject, "SortChange", false);

        targetChangeObj.transform.FindChild(DialogBase.childName).gameObject.AddComponent<SortChangeBattle>();
        // Wired the same way as the cosplay sort dialog: close calls OnClickViewScroll and refresh
        // calls OnClickSortClose.
        SortChange sortChangeObjCS = targetChangeObj.transform.FindChild(DialogBase.childName).GetComponent<SortChangeBattle>();
        sortChangeObjCS.delegateClickClose = new SortChange.DelegateClickClose(OnClickViewScroll);
        sortChangeObjCS.delegateClickRefresh = new SortChange.DelegateClickRefresh(OnClickSortClose);
        sortChangeObjCS.Draw(SortChange.SortType.Supporter);
    }

    public override void Close(GameObject go) {

        // Close does nothing until the base isRefresh flag is set, or while isUnlockExe is set.
        // Only past both checks is the scene controller told of the supporter change.
        if(!isRefresh) return;

        if (isUnlockExe) { //sp育成中であればcloseしない
            return;
        }

        sceneController.ChengeSupporter();

        base.Close(go);
    }

    protected override bool IsSupporterSutatusLock() {
        return true;
    }

    protected override Otomolevel.Tab DefaultStatusTab() {
        return Otomolevel.Tab.Battle;
    }

    protected override void SaveSortRare() {
        GamePlayerPrefs.Save(GamePlayerPrefs.BattleSupporterSortRare, selectedRare.ToString());
    }

    protected override void SetSortSkillParameter() {
        sortSkillCategory = int.Parse(GamePlayerPrefs.Get(GamePlayerPrefs.SortBattleSupporterSkill));
        sortSkillKind = int.Parse(GamePlayerPrefs.Get(GamePlayerPrefs.SortBattleSupporterTab));
        sortIsHas = bool.Parse(GamePlayerPrefs.Get(GamePlayerPrefs.SortBattleSupporterOnlyHas));
    }
}
