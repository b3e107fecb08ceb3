/*
 * Specialises the shared Cosplay list for the pre-battle scene. Sort settings are read from and
 * saved to battle-specific GamePlayerPrefs keys, the sort dialog is a SortChangeBattle in Cosplay
 * mode, and detail dialogs open on the Battle tab. Start looks up the scene's
 * PreBattleSceneController before base.Start runs, and Close tells that controller about the
 * cosplay before the base close. Mutation is turned off by IsMutate returning false.
 */
using UnityEngine;

public class PreBtlCosplay : Cosplay {

    private PreBattleSceneController sceneController;

    /// <summary>
    /// Missing skill, tab and only-has keys are first written with the defaults 0, 1 and false, so
    /// each parse reads stored text. The rare key is read only if present; otherwise selectedRare
    /// keeps its current value.
    /// </summary>
    protected override void SetSortDefault() {

        try {
            if (GamePlayerPrefs.KeyExists(GamePlayerPrefs.BattleCosplaySortRare)) {
                selectedRare = int.Parse(GamePlayerPrefs.Get(GamePlayerPrefs.BattleCosplaySortRare));
            }

            if (!GamePlayerPrefs.KeyExists(GamePlayerPrefs.SortBattleCosplaySkill)) {
                GamePlayerPrefs.Save(GamePlayerPrefs.SortBattleCosplaySkill, "0");
            }
            sortSkillCategory = int.Parse(GamePlayerPrefs.Get(GamePlayerPrefs.SortBattleCosplaySkill));
            
            if (!GamePlayerPrefs.KeyExists(GamePlayerPrefs.SortBattleCosplayTab)) {
                GamePlayerPrefs.Save(GamePlayerPrefs.SortBattleCosplayTab, "1");
            }
            sortSkillKind = int.Parse(GamePlayerPrefs.Get(GamePlayerPrefs.SortBattleCosplayTab));

            if (!GamePlayerPrefs.KeyExists(GamePlayerPrefs.SortBattleCosplayOnlyHas)) {
                GamePlayerPrefs.Save(GamePlayerPrefs.SortBattleCosplayOnlyHas, "false");
            }
            sortIsHas = bool.Parse(GamePlayerPrefs.Get(GamePlayerPrefs.SortBattleCosplayOnlyHas));

        }
        catch {
            // Any parse failure rewrites all four keys with their defaults in prefs. The fields
            // are not assigned here, so those set before the failing parse keep their new values
            // and the rest stay as they were.
            GamePlayerPrefs.Save(GamePlayerPrefs.BattleCosplaySortRare, "1");

            GamePlayerPrefs.Save(GamePlayerPrefs.SortBattleCosplaySkill, "0");
            GamePlayerPrefs.Save(GamePlayerPrefs.SortBattleCosplayTab, "1");
            GamePlayerPrefs.Save(GamePlayerPrefs.SortBattleCosplayOnlyHas, "false");
        }
    }

    protected override void OpenSortChange() {

        GameObject targetChangeObj = DialogController.Open(this.gameObject, "SortChange", false);

        // The SortChangeBattle component is added to the dialog child and then fetched back to
        // wire its callbacks. Closing the dialog calls OnClickViewScroll and refreshing calls
        // OnClickSortClose.
        targetChangeObj.transform.FindChild(DialogBase.childName).gameObject.AddComponent<SortChangeBattle>();
        SortChange sortChangeObjCS = targetChangeObj.transform.FindChild(DialogBase.childName).GetComponent<SortChangeBattle>();
        sortChangeObjCS.delegateClickClose = new SortChange.DelegateClickClose(OnClickViewScroll);
        sortChangeObjCS.delegateClickRefresh = new SortChange.DelegateClickRefresh(OnClickSortClose);
        sortChangeObjCS.Draw(SortChange.SortType.Cosplay);
    }

    protected override void SetButtonCommon() {
        GameObject closeBtn = gameObject.transform.FindChild("BG/ButtonClose").gameObject;
        UIEventListener.Get(closeBtn).onClick = Close;
    }

    protected override bool IsMutate() {
        return false;
    }

    protected override void Start() {
        // The controller is fetched before the base start runs, and Close depends on it being set.
        sceneController = GameObject.Find("PreBattleSceneController").GetComponent<PreBattleSceneController>();

        base.Start();
    }

    public override void Close(GameObject go) {
        // Runs before base.Close on every close, so the scene controller is told while this list
        // is still open.
        sceneController.ChengeCosplay();

        base.Close(go);
    }

    protected override void OpenCosplayDetail(int cosplayId) {
        // スキル詳細表示
        GameObject targetObj = DialogController.Open(this.gameObject, "CosplayDetail", false);
        GameObject details = targetObj.transform.FindChild("DialogChild").gameObject;
        CosplayDetail detailsCS = details.GetComponent<CosplayDetail>();
        detailsCS.clickCloseCosplayDetail = OnClickCloseCosplayDetail;
        // Opens the detail on the Battle tab. Its close click calls OnClickCloseCosplayDetail from
        // the base.
        detailsCS.SetCosplayID(cosplayId, CosplayBoxEffect.Tab.Battle, false);
    }

    protected override void SaveSortRare() {
        GamePlayerPrefs.Save(GamePlayerPrefs.BattleCosplaySortRare, selectedRare.ToString());
    }

    /// <summary>
    /// Re-reads the sort settings after the sort dialog has saved them. Unlike SetSortDefault, it
    /// writes no defaults and relies on the keys that SetSortDefault ensured.
    /// </summary>
    protected override void SetSortSkillParameter() {
        sortSkillCategory = int.Parse(GamePlayerPrefs.Get(GamePlayerPrefs.SortBattleCosplaySkill));
        sortSkillKind = int.Parse(GamePlayerPrefs.Get(GamePlayerPrefs.SortBattleCosplayTab));
        sortIsHas = bool.Parse(GamePlayerPrefs.Get(GamePlayerPrefs.SortBattleCosplayOnlyHas));
    }
}
