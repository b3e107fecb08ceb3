/*
 * Holds one process-wide set of per-run gameplay parameters: effect durations, HP bonuses,
 * resistance and magnet flags, event points, stage and enemy settings, and the merged skill-effect
 * tables. A run is set up by Initialize with defaults, then ApplyRunParameter (or
 * ApplyResurrectionParameter for a revive). That reads the master "run_setting" rows and any
 * remote overwrite rows, gathers adult, supporter and cosplay effects from effectparams, merges
 * them into skillEffect, and turns the enabled effects into the public fields. effectparams must
 * be assigned before either apply call, because every gathering step reads its members. Clear and
 * RefreshParameter reset the state between runs, and the SetAdult* methods later take adult-skill
 * contributions back out of values that were already computed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/**
 * @file RunParameter.cs
 * @brief 走行中にのみアクセス可能なグローバル変数を集約している
 */
public class RunParameter
{
    /// <summary>
    /// Lock object for the instance getter; it is used only while the single instance is being
    /// created.
    /// </summary>
    private static object syncRoot__ = new object();
    // スレッドセーフでインタンス取得
    private static volatile RunParameter instance__ = null;
    /// <summary>
    /// Double-checked creation: the volatile field is read without a lock on the fast path, and on
    /// a miss the lock is taken and the instance is created only if it is still null, so callers
    /// racing on first access all get the same object. The private constructor makes this getter
    /// the only way to obtain an instance.
    /// </summary>
    public static RunParameter instance
    {
        get
        {
            if (null != instance__) return instance__;
            lock (syncRoot__)
            {
                return instance__ ?? (instance__ = new RunParameter());
            }
        }
    }

    // 倍率や時間はオリジナルの間隔を1.0としてパーセント表記する
    public float spinningScoreRate { get; private set; }                // 空中一回転の得点倍率
    /// <summary>
    /// Duration values are scaled on the way in. RocketDefaultTime and similar run_setting rows
    /// divide param1 by 100, so a param1 of 800 becomes 8.0, and AsApplyingAsPossible then adds the
    /// value EffectUtil.GetValue returns for the matching TimePlus effect.
    /// </summary>
    public float glideDuration { get; private set; }                    // グライダー効果継続時間
    public float fireDuration { get; private set; }                     // ファイア効果継続時間
    public float dashDuration { get; private set; }                     // ロケット効果継続時間
    public float ladderDuration { get; private set; }                   // ラダー効果継続時間
    public float magnetDuration { get; private set; }                   // マグネット効果継続時間
    public float giantDuration { get; private set; }                    // ジャイアント効果継続時間
    public float shadowDuration { get; private set; }                   // シャドウ効果継続時間
    /// <summary>
    /// Set only from the Initialize defaults and zeroed by Clear and RefreshParameter; the
    /// skill-merging code in this class never changes it.
    /// </summary>
    public int barrierHP { get; private set; }                          // バリア強化による追加HP
    public int reviveHP { get; private set; }                           // 復活時のHP
    public bool tripleJump { get; private set; }                        // 三段ジャンプ有効
    /// <summary>
    /// The three factory flags become true only in AsApplyingAsPossible, when the matching
    /// FallObject effect is found in skillEffect or adultSkillEffect. Initialize, Clear and
    /// RefreshParameter are the only places that set them back to false.
    /// </summary>
    public bool needHeartFactory { get; private set; }                  // ハートボーナスファクトリー生存フラグ
    public bool needBuriBuriFactory { get; private set; }               // ブリサイン生存フラグ
    public bool needYumergyFactory { get; private set; }                // Yumergy生存フラグ
    /// <summary>
    /// Each resistance flag is switched on only by AsApplyingAsPossible, when EffectUtil.IsEnable
    /// reports the matching Resist_ effect. Nothing in the apply path switches one off again, so a
    /// flag left over from an earlier run stays set unless Clear or RefreshParameter runs first;
    /// Initialize does not reset these flags.
    /// </summary>
    public bool ResistOnion { get; private set; }						// タマネギ無効
    public bool ResistPimento{ get; private set; }						// ピーマン無効
    public bool ResistBlackCloud{ get; private set; }					// 黒雲無効
    public bool ResistGas{ get; private set; }							// ガス無効
    public bool ResistCactus{ get; private set; }						// サボテン無効
    public bool ResistCarrot{ get; private set; }						// 人参無効
    public bool ResistBroccoli{ get; private set; }						// ブロッコリー無効
    public bool ResistTomato{ get; private set; }						// トマト無効
    public bool ResistEggplant{ get; private set; }						// ナス無効
    public bool ResistPumpkin{ get; private set; }						// カボチャ無効
    public bool ResistSoldier{ get; private set; }						// 兵隊豆無効
    public bool ResistNursepaddy{ get; private set; }					// つぼみちゃん無効
    /// <summary>
    /// Magnet flags follow the same rule as the resistance flags. The Confetties, Candys,
    /// CottonCandy, Macaron, Curry and Medal flags can also be switched on by SetAdultTimePlusOff,
    /// which checks for their keys in skillEffect.
    /// </summary>
    public bool Donuts_Magnet{ get; private set; }						// ドーナツマグネット
    public bool Cakes_Magnet{ get; private set; }						// ショートケーキマグネット
    public bool Cookies_Magnet{ get; private set; }						// クッキーマグネット
    public bool Chocobi_Magnet{ get; private set; }						// チョコビマグネット
    public bool Last_Spurt{ get; private set; }							// ラストスパート
    public bool Confetties_Magnet { get; private set; }                 // コンフェッティマグネット
    public bool Candys_Magnet { get; private set; }                     // キャンディマグネット
    public bool CottonCandy_Magnet { get; private set; }                // コットンキャンディマグネット
    public bool Macaron_Magnet { get; private set; }                    // マカロンマグネット
    public bool Curry_Magnet { get; private set; }                      // カレーマグネット
    public bool Medal_Magnet { get; private set; }                      // メダルマグネット
    public bool ResistRedPimento{ get; private set; }					// レッドピーマン無効
    public bool ResistYellowPimento{ get; private set; }				// イエローピーマン無効
    public bool ResistGreenPimento{ get; private set; }					// グリーンピーマン無効
    /// <summary>
    /// Filled from AddEventPoint rows, keyed by param1. The indexer is used, so a later row for the
    /// same key, such as a remote overwrite row, replaces the earlier amount.
    /// </summary>
    public Dictionary<int, int> addEventPoint{ get; private set; }				// お菓子ごとのイベントポイント加算量
    /// <summary>
    /// Comes from the Initialize defaults and falls back to 600 whenever it is below 1. A
    /// FirePointNorma row replaces it only when its param1 is positive, so a row value of 0 leaves
    /// the current norma in place.
    /// </summary>
    public float firePointNorma { get; private set; }                   // フィアーバーストに必要なポイント量
    /// <summary>
    /// Initialize sets 150 and Clear or RefreshParameter set 0; a MedalAdjust row then replaces the
    /// value with param1 unchanged.
    /// </summary>
    public float medalAdjust { get; private set; }                      // medalの取得数調整項
    /// <summary>
    /// Initialize sets 1000 and Clear or RefreshParameter set 0; an ExpAdjust row replaces the
    /// value with param1 unchanged.
    /// </summary>
    public float expAdjust { get; private set; }                        // EXPの取得量調整項

    /// <summary>
    /// Public field zeroed by Clear and RefreshParameter; none of the apply methods in this class
    /// write it.
    /// </summary>
    public float chocobiFactoryLifeTime;
    /// <summary>
    /// Zeroed on reset and increased in AsApplyingAsPossible by the Starting_Grilled effect value.
    /// </summary>
    public float grilledFactoryLifeTime;

    /// <summary>
    /// Null means no remote overwrite is active. When a list is present, ApplyRunSetting applies
    /// its rows after the master rows, so for settings that replace a value the remote row is the
    /// one that takes effect.
    /// </summary>
    List<RunSetting> overwriteSetting { get; set; }                     // リモートデータによるパラメータの更新データ
    /// <summary>
    /// Together with overwriteSettingVersion this forms the key that NeedOverwriteRunSettings
    /// compares against; the pair 0/0 is the state after construction or ClearOverwriteRunSettings.
    /// </summary>
    int overwriteSettingType { get; set; }                              // リモートデータの識別ID
    int overwriteSettingVersion { get; set; }                           // リモートデータのバージョン

    /// <summary>
    /// パラメータを初期化する
    /// </summary>
    public struct InitizalizeParameters
    {
        /// 空中一回転の得点倍率
        public float spinningScoreRate;
        /// ファイア効果継続時間
        public float fireDuration;

        /// ファイアバーストに必要なポイント総量
        public float firePointNorma;
        /// ロケット効果継続時間
        public float dashDuration;
        /// ラダー効果継続時間
        public float ladderDuration;
        /// マグネット効果継続時間
        public float magnetDuration;
        /// ジャイアント効果継続時間
        public float giantDuration;
        /// シャドウ効果継続時間
        public float shadowDuration;

        /// バリア強化による追加HP
        public int barrierHP;
        /// 復活時のHP
        public int reviveHP;
    }

    // カードレベルから獲得できるスキルデータ
    public Dictionary<EffectBase.Type, float> cosplaySkillEffect { get; private set; }
    // サポータレベルから獲得できるスキルデータ
    public Dictionary<EffectBase.Type, float> supporterSkillEffect { get; private set; }
    // 大人スキルレベルで受けた効果のトリガー条件
    public Dictionary<EffectBase.Type, AdultSkillPair> beforeAdultSkillEffect { get; private set; }
	// 共通化したスキルデータ
    public Dictionary<EffectBase.Type, float> skillEffect { get; private set; }
    // 大人スキルレベルで受けた効果のトリガー条件
    public Dictionary<EffectBase.Type, AdultSkillPair> adultSkillEffect { get; private set; }

    // 大人スキルレベルの効果を受けて、スキルアップしたかのフラグ
    private bool skillUpEffectHave;
    // 大人スキルレベルで受けたスキル効果
    private EffectBase.Type skillUpEffectID;

    // スキルアップ発動時に、効果に反映する母数
    private float heartScoreUpRate = 10000f;
    /// <summary>
    /// Starts at 10000, which stands for a multiplier of 1.0. CosBuriBuriScoreUp supporter values
    /// are added to it, and FallObject_BuriBuri cosplay values are later multiplied by it divided
    /// by 10000.
    /// </summary>
    private float buriburiScoreUpRate = 10000f;
    /// <summary>
    /// Adult-skill counterparts of the two rates above, raised by ApplyAdultEffectParams.
    /// ApplyCosplaySkillEffectParams uses whichever of the supporter rate and the adult rate is
    /// larger. For example, adult CosHeartScoreUp_1 = 1000 plus CosHeartScoreUp_2 = 500 gives
    /// 11500, a multiplier of 1.15.
    /// </summary>
    private float adultHeartScoreUpRate = 10000f;
    private float adultBuriburiScoreUpRate = 10000f;

    // スキルアップに連動できる効果
    private struct SkillUpDetail
    {
        // カードの効果に連動するかどうかのフラグ
        public bool cosplayFlg;
        // サポータの効果に連動するかどうかのフラグ
        public bool supporterFlg;
        // 大人の効果に連動するかどうかのフラグ
        public bool adultFlg;
        // 得点かプラス時間か（1か2）
        public int kind;
    }
    /// <summary>
    /// Built once in the constructor and never changed afterwards. It lists which effect types
    /// count as a skill-up, which sources (cosplay, supporter, adult) they scale, and their kind;
    /// every entry added has kind 1, the score kind. CheckSkillEffectUp indexes it with
    /// skillUpEffectID, which ApplyAdultEffectParams sets only to keys present here.
    /// </summary>
    private Dictionary<EffectBase.Type, RunParameter.SkillUpDetail> skillUpFlgDicDetail;

    /// <summary>
    /// 初期化
    /// </summary>
    private RunParameter()
    {
        // スキルアップに連動できる効果を辞書型に追加する
        Dictionary<EffectBase.Type, RunParameter.SkillUpDetail> detailDic
            = new Dictionary<EffectBase.Type, RunParameter.SkillUpDetail>();

        // スキルアップ: おともの得点アップ+1.2倍
        detailDic.Add(EffectBase.Type.OtomoScoreUpPlus_x1_2, new RunParameter.SkillUpDetail(){
            cosplayFlg = false, supporterFlg = true, adultFlg = false, kind = 1});

        // スキルアップ: おともの得点アップ+1.5倍
        detailDic.Add(EffectBase.Type.OtomoScoreUpPlus_x1_5, new RunParameter.SkillUpDetail(){
            cosplayFlg = false, supporterFlg = true, adultFlg = false, kind = 1});

        // スキルアップ: ヒロイン得点アップ
        detailDic.Add(EffectBase.Type.OtomoScoreUPPlus_Heroine, new RunParameter.SkillUpDetail(){
            cosplayFlg = false, supporterFlg = true, adultFlg = false, kind = 1});

        // スキルアップ: 男子得点アップ
        detailDic.Add(EffectBase.Type.OtomoScoreUpPlus_Boy, new RunParameter.SkillUpDetail(){
            cosplayFlg = false, supporterFlg = true, adultFlg = false, kind = 1});

        // スキルアップ: 女子得点アップ
        detailDic.Add(EffectBase.Type.OtomoScoreUpPlus_Girl, new RunParameter.SkillUpDetail(){
            cosplayFlg = false, supporterFlg = true, adultFlg = false, kind = 1});

        // スキルアップ: ヒロ得点アップ
        detailDic.Add(EffectBase.Type.CosScoreUpPlus_Hiro, new RunParameter.SkillUpDetail(){
            cosplayFlg = true, supporterFlg = false, adultFlg = false, kind = 1});

        // スキルアップ: 運動得点アップ
        detailDic.Add(EffectBase.Type.CosScoreUpPlus_Sports, new RunParameter.SkillUpDetail(){
            cosplayFlg = true, supporterFlg = false, adultFlg = false, kind = 1});
                
        // スキルアップ: 音楽得点アップ
        detailDic.Add(EffectBase.Type.CosScoreUpPlus_Musician, new RunParameter.SkillUpDetail(){
            cosplayFlg = true, supporterFlg = false, adultFlg = false, kind = 1});

        // スキルアップ: しんちゃん得点アップ
        detailDic.Add(EffectBase.Type.AllScoreUpPlus_TuenFuku, new RunParameter.SkillUpDetail(){
            cosplayFlg = true, supporterFlg = true, adultFlg = true, kind = 1});

        // スキルアップ: 春日部得点アップ
        detailDic.Add(EffectBase.Type.AllScoreUpPlus_Kasukabe, new RunParameter.SkillUpDetail(){
            cosplayFlg = true, supporterFlg = true, adultFlg = true, kind = 1});

        // スキルアップ: 新町得点アップ
        detailDic.Add(EffectBase.Type.AllScoreUpPlus_ShinMen, new RunParameter.SkillUpDetail(){
            cosplayFlg = true, supporterFlg = true, adultFlg = true, kind = 1});

        // The finished table is stored only after all entries are added. Add throws on a duplicate
        // key, so each effect type may appear only once in the list above.
        this.skillUpFlgDicDetail = detailDic;

        // Every collection is created here, once, so that Initialize, Clear and RefreshParameter
        // can empty them with Clear() and never have to check for null.
        this.addEventPoint = new Dictionary<int, int>();
        this.cosplaySkillEffect = new Dictionary<EffectBase.Type, float>();
        this.supporterSkillEffect = new Dictionary<EffectBase.Type, float>();
        this.beforeAdultSkillEffect = new Dictionary<EffectBase.Type, AdultSkillPair>();
        this.skillEffect = new Dictionary<EffectBase.Type, float>();
        this.adultSkillEffect = new Dictionary<EffectBase.Type, AdultSkillPair>();
        // Five slots are reserved; this class never fills them.
        this.groundSprites = new Sprite[5];
        this.areaList = new HashSet<int>();
        this.fireAreaList = new HashSet<int>();
        // No remote overwrite at start: a null list with type and version 0.
        this.overwriteSetting = null;
        this.overwriteSettingType = 0;
        this.overwriteSettingVersion = 0;
    }

    /// <summary>
    /// パラメータを初期化する
    /// </summary>
    /// <param name="defaults">初期パラメータ</param>
    public void Initialize(InitizalizeParameters defaults)
    {
        // Copies the caller's defaults. Durations later grow through AsApplyingAsPossible and can
        // be replaced by the DefaultTime run_setting rows.
        this.spinningScoreRate = defaults.spinningScoreRate;
        this.fireDuration = defaults.fireDuration;
        this.dashDuration = defaults.dashDuration;
        this.ladderDuration = defaults.ladderDuration;
        this.magnetDuration = defaults.magnetDuration;
        this.giantDuration = defaults.giantDuration;
        this.shadowDuration = defaults.shadowDuration;
        this.barrierHP = defaults.barrierHP;
        this.reviveHP = defaults.reviveHP;
        this.firePointNorma = defaults.firePointNorma;

        // The glide duration is not part of the defaults; it starts at zero and comes only from
        // the Skill_Gliding effect.
        this.glideDuration = 0u;
        this.tripleJump = false;
        this.needHeartFactory = false;
        this.needBuriBuriFactory = false;
		this.needYumergyFactory = false;
        // Baseline adjust values, used unless MedalAdjust or ExpAdjust rows replace them during
        // ApplyRunSetting.
        this.medalAdjust = 150f;
        this.expAdjust = 1000f;

        // A default firePointNorma of 0 or any value below 1 is replaced with 600, so the norma is
        // never left at zero.
        if (this.firePointNorma < 1) this.firePointNorma = 600;
        // The area sets are emptied so that the AreaEnabled and FireAreaEnabled rows rebuild them
        // from scratch on the next apply.
        this.areaList.Clear();
        this.fireAreaList.Clear();

        // Initialize leaves the resistance and magnet flags, the skill dictionaries and
        // EnemyParameters untouched; those are reset only by Clear and RefreshParameter.
        SweetsParameters.Initialize();

        return;
    }

    /// <summary>
    /// リモートデータによるパラメータ上書き要求があるかどうか
    /// </summary>
    public bool NeedOverwriteRunSettings(int settingType, int settingVersion)
    {
        // Returns true when either the type or the version differs from the stored pair. Right
        // after construction or ClearOverwriteRunSettings the stored pair is 0/0, so any non-zero
        // type or version asks for an overwrite.
        if (this.overwriteSettingType != settingType) return true;
        if (this.overwriteSettingVersion != settingVersion) return true;
        return false;
    }

    /// <summary>
    /// リモートデータによるパラメータ上書き
    /// </summary>
    public void OverwriteRunSettings(int settingType, int settingVersion, List<object> records)
    {
        // The type and version are stored before the records are converted. The list is rebuilt
        // from scratch, so an earlier overwrite is replaced rather than extended.
        this.overwriteSettingType = settingType;
        this.overwriteSettingVersion = settingVersion;

        // The records are only stored here; they take effect the next time ApplyRunSetting runs,
        // inside one of the two apply methods.
        this.overwriteSetting = new List<RunSetting>();
        List<Dictionary<string, object>> list = Util.ConvertListObjectToDictionary(records);
        foreach (Dictionary<string, object> elem in list)
        {
            // Each record is turned into a dictionary by Util and then cast to RunSetting, in the
            // same way the master rows are cast in ApplyRunSetting.
            this.overwriteSetting.Add((RunSetting)Util.ConvertDictionaryObjectToString(elem));
        }
    }

    /// <summary>
    /// リモートデータによるパラメータ上書き解除
    /// </summary>
    public void ClearOverwriteRunSettings()
    {
        // Goes back to the 0/0 state, so ApplyRunSetting uses the master rows alone and
        // NeedOverwriteRunSettings reports true for any non-zero pair.
        this.overwriteSettingType = 0;
        this.overwriteSettingVersion = 0;
        this.overwriteSetting = null;
    }

    /// <summary>
    /// Filled at the start of ApplyRunParameter from the equipped card, and at the start of
    /// ApplyResurrectionParameter from the mutate card.
    /// </summary>
    private string cosplayID { get; set; }
    private string cosplayLv { get; set; }
    /// <summary>
    /// Set to null by Clear; RefreshParameter leaves it as it is.
    /// </summary>
    public SupporterLevel supporterLv { get; set; }
    /// <summary>
    /// Source of the adult, supporter, cosplay and mutate effect maps. Any of these maps may be
    /// null and is then skipped, but the object itself is dereferenced by every gathering step.
    /// </summary>
    public EffectParams effectparams { get; set; }

    /// <summary>
    /// スキル効果をパラメータに適用
    /// </summary>
    public void ApplyRunParameter()
    {
        // Records which equipped card is in use before any effects are gathered.
        cosplayID = GameData.userData.GetString(Api.Key.EquipCardID);
        cosplayLv = GameData.userData.GetString(Api.Key.EquipCardLevel);
        // The order matters. Run settings come first so the base durations exist before
        // AsApplyingAsPossible adds to them. The adult step runs before the merge because it sets
        // skillUpEffectHave, skillUpEffectID and beforeAdultSkillEffect, which CheckSkillEffectUp
        // reads. The supporter and cosplay steps only collect raw values, ApplySkillEffectParams
        // merges them, and AsApplyingAsPossible finally turns the result into fields.
        ApplyRunSetting();
        ApplyAdultEffectParams();
        ApplySupporterEffectParams();
        ApplyCosplayEffectParams();
        ApplySkillEffectParams();
        AsApplyingAsPossible();
    }

    /// <summary>
    /// 復活スキルのパラメータを適用
    /// </summary>
    public void ApplyResurrectionParameter()
    {
        // A revive reads the mutate card instead of the equipped card.
        cosplayID = GameData.userData.GetString(Api.Key.MutateCardID);
        cosplayLv = GameData.userData.GetString(Api.Key.MutateCardLevel);
        // With resurrection set to true, the GroupWeight and FireGroupWeight rows are skipped;
        // every other row is applied again.
        ApplyRunSetting(true);
        // There is no adult step on this path, and these helpers do not call CheckSkillEffectUp.
        // skillEffect is not cleared here either, so the mutate values merge with whatever the
        // table already holds.
        ApplyMutateSupporterEffectParams();
        ApplyMutateEffectParams();
        // Starting_Rocket is removed after merging, so AsApplyingAsPossible and any later lookup
        // no longer see it in skillEffect for the revived run.
        skillEffect.Remove(EffectBase.Type.Starting_Rocket);
        AsApplyingAsPossible();
    }

    /// <summary>
    /// マスタから取得した走行パラメータを適用する
    /// </summary>
    /// <param name="resurrection">復活スキル時の走行パラメータ適用の場合true</param>
    private void ApplyRunSetting(bool resurrection=false)
    {
        // Each master row is cast to RunSetting by the foreach statement and applied in list
        // order, so when rows conflict the later one wins.
        List<Dictionary<string, string>> settingList = GameData.masterData.GetList("run_setting");
        foreach (RunSetting record in settingList)
        {
            ApplyRunSettingRecord(record, resurrection);
        }

        // When no remote overwrite is stored, the master rows alone decide the settings.
        if (null == this.overwriteSetting) return;
        foreach (RunSetting record in this.overwriteSetting)
        {
            ApplyRunSettingRecord(record, resurrection);
        }
    }

    /// <summary>
    /// 走行パラメータのレコードを適用する
    /// </summary>
    /// <param name="record">走行パラメータの単一レコード</param>
    private void ApplyRunSettingRecord(RunSetting record, bool resurrection=false)
    {
        // Dispatches on setting_id; a type with no case here is silently ignored. The param fields
        // are converted per case, either truncated to int or used as float.
        switch (record.setting_id)
        {
            case RunSetting.SettingType.AreaEnabled:
                {
                    // param2 works as an on/off switch for ground id param1. For example, a row
                    // (3, 1) adds ground 3 and a later row (3, 0) removes it again, so row order
                    // decides the result.
                    int enableFlag = (int)record.param2;
                    int groundID = (int)record.param1;
                    if (0 != enableFlag) this.areaList.Add(groundID);
                    else this.areaList.Remove(groundID);
                }
                break;

            case RunSetting.SettingType.FireAreaEnabled:
                {
                    int enableFlag = (int)record.param2;
                    int groundID = (int)record.param1;
                    if (0 != enableFlag) this.fireAreaList.Add(groundID);
                    else this.fireAreaList.Remove(groundID);
                }
                break;

            case RunSetting.SettingType.StageScoreNorma:
                {
                    // GroundController is looked up again for each row, so it must already be
                    // registered in RefCache when run settings are applied.
                    GroundController gc = RefCache.Get<GroundController>("GroundController");
                    // The stage level in the record counts from 1 and is turned into a 0-based
                    // index: param1 = 1 addresses mainGroupSettings[0]. param1 therefore has to
                    // lie between 1 and the array length.
                    int stageLevel = (int)record.param1 - 1;
                    int value = (int)record.param2;
                    gc.mainGroupSettings[stageLevel].needScore = value;
                }
                break;

            case RunSetting.SettingType.StageSweetsNorma:
                {
                    GroundController gc = RefCache.Get<GroundController>("GroundController");
                    int stageLevel = (int)record.param1 - 1;
                    int value = (int)record.param2;
                    gc.mainGroupSettings[stageLevel].needSweetsCount = value;
                }
                break;

            case RunSetting.SettingType.StageMileageNorma:
                {
                    GroundController gc = RefCache.Get<GroundController>("GroundController");
                    int stageLevel = (int)record.param1 - 1;
                    // Mileage, like the speed values below, keeps param2 as a float; the score and
                    // sweets norma rows above truncate it to int.
                    float value = record.param2;
                    gc.mainGroupSettings[stageLevel].needMileage = value;
                }
                break;

            case RunSetting.SettingType.StageSpeed:
                {
                    GroundController gc = RefCache.Get<GroundController>("GroundController");
                    int stageLevel = (int)record.param1 - 1;
                    float value = record.param2;
                    gc.mainGroupSettings[stageLevel].baseVelocityX = value;
                }
                break;

            case RunSetting.SettingType.FireStageSpeed:
                {
                    GroundController gc = RefCache.Get<GroundController>("GroundController");
                    int stageLevel = (int)record.param1 - 1;
                    float value = record.param2;
                    // Same rule as StageSpeed, but it writes into the fire group settings.
                    gc.fireGroupSettings[stageLevel].baseVelocityX = value;
                }
                break;

            case RunSetting.SettingType.GroupWeight:
                {
                    // Leaving the loop here skips the weight change during a revive, so the
                    // weights set up at run start stay in force.
                    if (true == resurrection) break;
                    GroundController gc = RefCache.Get<GroundController>("GroundController");
                    // Unlike the stage norma rows, the stage level is passed to SetGroupWeight
                    // unchanged, without subtracting 1.
                    int stageLevel = (int)record.param1;
                    int kind = (int)record.param2;
                    int value = (int)record.param3;
                    gc.SetGroupWeight(stageLevel, kind, value);
                }
                break;

            case RunSetting.SettingType.FireGroupWeight:
                {
                    if (true == resurrection) break;
                    GroundController gc = RefCache.Get<GroundController>("GroundController");
                    int stageLevel = (int)record.param1;
                    int kind = (int)record.param2;
                    int value = (int)record.param3;
                    gc.SetFireGroupWeight(stageLevel, kind, value);
                }
                break;

            case RunSetting.SettingType.DropRate:
                {
                    int phaseKind = (int)record.param1;
                    RunSetting.Enemy enemyID = (RunSetting.Enemy)phaseKind;
                    // param2 is divided by 100 and rounded down: 2550 becomes 25 and 99 becomes 0.
                    int ratio = Mathf.FloorToInt((float)record.param2 / 100f);
                    EnemyParameters.SetDropRate(enemyID, ratio);
                }
                break;

            case RunSetting.SettingType.ItemWeight:
                {
                    int phaseKind = (int)record.param1;
                    int dropKind = (int)record.param2;
                    RunSetting.Enemy enemyID = (RunSetting.Enemy)phaseKind;
                    RunSetting.DropSweets itemID = (RunSetting.DropSweets)dropKind;
                    int weight = (int)record.param3;
                    // The drop kind from param2 and the weight from param3 are passed straight to
                    // EnemyParameters.
                    EnemyParameters.SetDropWeight(enemyID, itemID, weight);
                }
                break;

            case RunSetting.SettingType.AddScore:
                {
                    int phaseKind = (int)record.param1;
                    RunSetting.Enemy enemyID = (RunSetting.Enemy)phaseKind;
                    int score = (int)record.param2;
                    EnemyParameters.SetScore(enemyID, score);
                }
                break;

            case RunSetting.SettingType.AddFirePoint:
                {
                    int phaseKind = (int)record.param1;
                    RunSetting.Enemy enemyID = (RunSetting.Enemy)phaseKind;
                    int point = (int)record.param2;
                    EnemyParameters.SetFirePoint(enemyID, point);
                }
                break;

            case RunSetting.SettingType.AddEventPoint:
                {
                    int dropKind = (int)record.param1;
                    // The indexer adds a new entry or replaces an existing one, so rows with the
                    // same param1 do not throw.
                    this.addEventPoint[dropKind] = (int)record.param2;
                }
                break;

            case RunSetting.SettingType.FirePointNorma:
                {
                    int point = (int)record.param1;
                    // Zero or negative values are ignored, which keeps the Initialize fallback of
                    // 600 or an earlier positive row.
                    if (point > 0) this.firePointNorma = point;
                }
                break;
            case RunSetting.SettingType.SpinRate:
                {
                    // The rate is stored as a ratio: param1 = 15000 gives 1.5.
                    // AsApplyingAsPossible later adds the ScoreUp_Spin value to it.
                    this.spinningScoreRate = ((float)record.param1) / 10000f;
                }
                break;
            case RunSetting.SettingType.MedalAdjust:
                {
                    // Stored without scaling, unlike SpinRate and the DefaultTime rows.
                    this.medalAdjust = (float)record.param1;
                }
                break;
            case RunSetting.SettingType.ExpAdjust:
                {
                    this.expAdjust = (float)record.param1;
                }
                break;

            case RunSetting.SettingType.RocketDefaultTime:
                // A default time replaces the duration set by Initialize, with param1 in
                // hundredths: 800 becomes 8.0.
                this.dashDuration = (float)record.param1 / 100;
                break;
            case RunSetting.SettingType.MagnetDefaultTime:
                this.magnetDuration = (float)record.param1 / 100;
                break;
            case RunSetting.SettingType.LadderDefaultTime:
                this.ladderDuration = (float)record.param1 / 100;
                break;
            case RunSetting.SettingType.GiantDefaultTime:
                this.giantDuration = (float)record.param1 / 100;
                break;
            case RunSetting.SettingType.ShadowDefaultTime:
                this.shadowDuration = (float)record.param1 / 100;
                break;
        }
    }

    // 大人スキルからスキル効果を取得
    void ApplyAdultEffectParams()
    {
        // The skill-up flag is reset on every call. skillUpEffectID is not reset, but it is read
        // only while the flag is true.
        this.skillUpEffectHave = false;
        //大人レベルの効果を受けていない
        if (null == effectparams.adultEffects) return;
        
        // Each entry's value map must contain the keys "param", "second", "adult_id" and
        // "item_id". If several skill-up effects are present, the last one enumerated becomes
        // skillUpEffectID.
        foreach (var effect in effectparams.adultEffects)
        {
            // スキルアップの効果の場合
            if (this.skillUpFlgDicDetail.ContainsKey(effect.Key))
            {
                this.skillUpEffectHave = true;
                this.skillUpEffectID = effect.Key;
            }

            // 大人の効果
            var pair = new AdultSkillPair
            {
                value = effect.Value["param"],
                second = effect.Value["second"],
                adult_id = effect.Value["adult_id"],
                item_id =  effect.Value["item_id"],
            };
            // For the Starting_ effects and Last_Spurt, second is overwritten with the param
            // value.
            switch (effect.Key)
            {
                case EffectBase.Type.Starting_Rocket:
                case EffectBase.Type.Last_Spurt:
                case EffectBase.Type.Starting_Ladder:
                case EffectBase.Type.Starting_Gigantic:
                case EffectBase.Type.Starting_Grilled:
                case EffectBase.Type.Starting_Shadow:
                    pair.second = pair.value;
                    break;
                default:
                    break;
            }
            // Add throws if the key is already present, so adultSkillEffect must have been
            // emptied, as Clear and RefreshParameter do, before this runs again.
            this.adultSkillEffect.Add(effect.Key, pair);
        }

        // スキルアップに関連する効果に設定する
        this.beforeAdultSkillEffect = new Dictionary<EffectBase.Type, AdultSkillPair>(this.adultSkillEffect);

        // ハートスコアアップ(1)の大人スキル効果
        if (adultSkillEffect.ContainsKey(EffectBase.Type.CosHeartScoreUp_1))
        {
            // Both CosHeartScoreUp levels add to the same rate, so they stack on top of the base
            // 10000.
            this.adultHeartScoreUpRate += this.adultSkillEffect[EffectBase.Type.CosHeartScoreUp_1].value;
        }

        // ハートスコアアップ(2)の大人スキル効果
        if (adultSkillEffect.ContainsKey(EffectBase.Type.CosHeartScoreUp_2))
        {
            this.adultHeartScoreUpRate += this.adultSkillEffect[EffectBase.Type.CosHeartScoreUp_2].value;
        }

        // ブリブリスコアアップ(1)の大人スキル効果
        if (adultSkillEffect.ContainsKey(EffectBase.Type.CosBuriBuriScoreUp_1))
        {
            // Same stacking rule for the BuriBuri rate: 10000 + 2000 gives 12000, a multiplier of
            // 1.2.
            this.adultBuriburiScoreUpRate += this.adultSkillEffect[EffectBase.Type.CosBuriBuriScoreUp_1].value;
        }

        // ブリブリスコアアップ(2)の大人スキル効果
        if (adultSkillEffect.ContainsKey(EffectBase.Type.CosBuriBuriScoreUp_2))
        {
            this.adultBuriburiScoreUpRate += this.adultSkillEffect[EffectBase.Type.CosBuriBuriScoreUp_2].value;
        }
    }

    // サポータスキルからスキル効果を取得
    void ApplySupporterEffectParams()
    {
        // Nothing is collected when the source map is null, and the supporter loop in
        // ApplySkillEffectParams is skipped for the same reason.
        if (null == effectparams.supporterEffects) return;

        foreach (var effect in effectparams.supporterEffects)
        {
            // Only the raw "param" value is kept; scaling and merging happen later in
            // ApplySupporterSkillEffectParams.
            this.supporterSkillEffect[effect.Key] = effect.Value["param"];
        }
    }

    // コスプレカードスキルからスキル効果を取得
    void ApplyCosplayEffectParams()
    {
        if (null == effectparams.cosplayEffects) return;
        
        foreach (var effect in effectparams.cosplayEffects)
        {
            // Raw cosplay values are stored the same way. SetAdultHeartSkillEffect and the
            // SetAdult*Off methods read these raw values again later.
            this.cosplaySkillEffect[effect.Key] = effect.Value["param"];
        }
    }

    /// <summary>
    /// 復活スキルからサポータスキルの効果を取得
    /// </summary>
    private void ApplyMutateSupporterEffectParams()
    {
        // Revive counterpart of ApplySupporterEffectParams. It merges straight into skillEffect
        // instead of collecting values first.
        if (null == effectparams.supporterEffects) return;
        
        foreach (var effect in effectparams.supporterEffects)
        {
            // Each value goes straight into the merge helper, without the skill-up scaling applied
            // on the normal start path.
            this.ApplyMutateSupporterSkillEffectParams(effect.Key, effect.Value["param"]);
        }
    }

    /// <summary>
    /// サポータスキルの効果を反映する
    /// </summary>
    /// <param name="key">スキル効果を識別するキー</param>
    /// <param name="value">スキル効果の値</param>
    private void ApplyMutateSupporterSkillEffectParams(EffectBase.Type key, float value)
    {
        // Three merge rules apply. The CosHeartScoreUp and CosBuriBuriScoreUp types raise the base
        // rates instead of entering skillEffect. The listed multiplier effects keep the smaller
        // value. Every other effect is summed.
        switch (key)
        {
        case EffectBase.Type.CosHeartScoreUp_1:
        case EffectBase.Type.CosHeartScoreUp_2:
            // Both levels raise the heart rate: a value of 1000 lifts 10000 to 11000.
            this.heartScoreUpRate += value;
            break;

        case EffectBase.Type.CosBuriBuriScoreUp_1:
        case EffectBase.Type.CosBuriBuriScoreUp_2:
            this.buriburiScoreUpRate += value;
            break;

        // 倍率系のスキル効果については重複した場合、低い効果を優先する
        case EffectBase.Type.Defeat_Magnet:
        case EffectBase.Type.Defeat_Rocket:
        case EffectBase.Type.Defeat_Ladder:
        case EffectBase.Type.Defeat_Barrier:
        case EffectBase.Type.Defeat_Giant:
        case EffectBase.Type.Distance_Rocket:
        case EffectBase.Type.Distance_Magnet:
        case EffectBase.Type.Distance_Ladder:
		case EffectBase.Type.Distance_Gigantic:
        case EffectBase.Type.DoubleJump_Rocket:
        case EffectBase.Type.DoubleJump_Magnet:
        case EffectBase.Type.DoubleJump_Ladder:
        case EffectBase.Type.DoubleJump_Barrier:
        case EffectBase.Type.DoubleJump_Giant:
        case EffectBase.Type.TripleJump_Rocket:
        case EffectBase.Type.TripleJump_Magnet:
        case EffectBase.Type.TripleJump_Ladder:
        case EffectBase.Type.TripleJump_Barrier:
        case EffectBase.Type.TripleJump_Giant:
        case EffectBase.Type.Defeat_Shadow:
            // If 0.8 is already stored and 0.6 arrives, 0.6 is kept; a new key simply takes the
            // incoming value.
            if (this.skillEffect.ContainsKey(key)) this.skillEffect[key] = Mathf.Min(this.skillEffect[key], value);
            else this.skillEffect[key] = value;
            break;

        // それ以外の効果は単純に重ね掛けする
        default:
            // A missing key is first set to zero, so the += that follows works for the first
            // contribution too.
            if (false == this.skillEffect.ContainsKey(key)) this.skillEffect[key] = 0.0f;
            this.skillEffect[key] += value;
            break;
        }
    }

    /// <summary>
    /// 復活スキルからスキル効果を取得
    /// </summary>
    private void ApplyMutateEffectParams()
    {
        // Mutate effects are merged after the supporter effects, so their heart and BuriBuri
        // values use rates that already include the supporter bonuses.
        if (null == effectparams.mutateEffects) return;
        
        foreach (var effect in effectparams.mutateEffects)
        {
            this.ApplyMutateCosplaySkillEffectParams(effect.Key, effect.Value["param"]);
        }
    }

    /// <summary>
    /// コスプレスキルの効果を反映する
    /// </summary>
    /// <param name="key">スキル効果を識別するキー</param>
    /// <param name="value">スキル効果の値</param>
    void ApplyMutateCosplaySkillEffectParams(EffectBase.Type key, float value)
    {
        // The existing-key branch merges with a stored value; the else branch stores a fresh one.
        // Both scale FallObject values by the supporter rate only; the adult rate is not
        // considered here.
        if (this.skillEffect.ContainsKey(key))
        {
            switch (key)
            {
            // 倍率系のスキル効果については重複した場合、低い効果を優先する
            case EffectBase.Type.Defeat_Magnet:
            case EffectBase.Type.Defeat_Rocket:
            case EffectBase.Type.Defeat_Ladder:
            case EffectBase.Type.Defeat_Barrier:
            case EffectBase.Type.Defeat_Giant:
            case EffectBase.Type.Distance_Rocket:
            case EffectBase.Type.Distance_Magnet:
            case EffectBase.Type.Distance_Ladder:
            case EffectBase.Type.Distance_Gigantic:
            case EffectBase.Type.DoubleJump_Rocket:
            case EffectBase.Type.DoubleJump_Magnet:
            case EffectBase.Type.DoubleJump_Ladder:
            case EffectBase.Type.DoubleJump_Barrier:
            case EffectBase.Type.DoubleJump_Giant:
            case EffectBase.Type.TripleJump_Rocket:
            case EffectBase.Type.TripleJump_Magnet:
            case EffectBase.Type.TripleJump_Ladder:
            case EffectBase.Type.TripleJump_Barrier:
            case EffectBase.Type.TripleJump_Giant:
            case EffectBase.Type.Defeat_Shadow:
                // The smaller multiplier is kept, following the same rule as the supporter merge.
                this.skillEffect[key] = Mathf.Min(this.skillEffect[key], value);
                break;

            // スコアアップ（おとも）の効果はボーナス効果加算後の値を使う
            case EffectBase.Type.FallObject_Heart:
                // The product is computed in double and then cast to float. For example, a value
                // of 300 at a rate of 12000 adds 360.
                this.skillEffect[key] += (float)((double)value * (double)heartScoreUpRate / 10000.0);
                break;

            case EffectBase.Type.FallObject_BuriBuri:
                this.skillEffect[key] += (float)((double)value * (double)buriburiScoreUpRate / 10000.0);
                break;

            // それ以外の効果は単純に重ね掛けする
            default:
                // Any other effect type adds its value to the stored one.
                this.skillEffect[key] += value;
                break;
            }
        }
        else
        {
            switch (key)
            {
            // スコアアップ（おとも）の効果はボーナス効果加算後の値に設定する
            case EffectBase.Type.FallObject_Heart:
                // A first FallObject_Heart value is stored already scaled, so later additions
                // build on the scaled amount.
                this.skillEffect[key] = (float)((double)heartScoreUpRate * (double)value / 10000.0);
                break;

            case EffectBase.Type.FallObject_BuriBuri:
                this.skillEffect[key] = (float)((double)buriburiScoreUpRate * (double)value / 10000.0);
                break;

            default:
                // Any other first value is stored unchanged.
                this.skillEffect[key] = value;
                break;
            }
        }
    }

     // スキル効果を反映する
    void ApplySkillEffectParams()
    {
        // 順番: サポーターのパラメータ
        if (null != this.effectparams.supporterEffects)
        {
            // Supporter values are merged before cosplay values because the supporter
            // CosHeartScoreUp and CosBuriBuriScoreUp entries raise the rates that the cosplay
            // FallObject scaling reads. The guard checks the source map, but the loop runs over
            // the collected dictionary.
            foreach (var supporterParams in this.supporterSkillEffect)
            {
                this.ApplySupporterSkillEffectParams(supporterParams.Key, supporterParams.Value);
            }
        }

        // 2. コスプレのパラメータ
        if (null != this.effectparams.cosplayEffects)
        {
            // Cosplay values merge on top of the supporter results, following the rules in
            // ApplyCosplaySkillEffectParams.
            foreach (var cosplayParams in this.cosplaySkillEffect)
            {
                this.ApplyCosplaySkillEffectParams(cosplayParams.Key, cosplayParams.Value);
            }
        }

        // 3. ajultのパラメータ
        if (null != this.effectparams.adultEffects)
        {
            // The loop runs over the beforeAdultSkillEffect snapshot, so writing to
            // adultSkillEffect inside the loop does not disturb the enumeration, and each value is
            // scaled from its unscaled original.
            foreach( var adultSkillPair in this.beforeAdultSkillEffect)
            {
                AdultSkillPair pair = adultSkillPair.Value;
                // Only the value is rescaled; second, adult_id and item_id keep what
                // ApplyAdultEffectParams stored.
                pair.value = CheckSkillEffectUp(adultSkillPair.Key, adultSkillPair.Value.value, "adult");
                this.adultSkillEffect[adultSkillPair.Key] = pair;
            }
        }
    }

    // サポータスキルの効果を反映する
    void ApplySupporterSkillEffectParams(EffectBase.Type key, float value)
    {
        // Same three-way split as the revive merge, except that skillEffect values here pass
        // through CheckSkillEffectUp before they are stored.
        switch (key)
        {
        case EffectBase.Type.CosHeartScoreUp_1:
        case EffectBase.Type.CosHeartScoreUp_2:
        {
          // The heart rate is only raised here; the rate itself is not scaled by skill-up.
          this.heartScoreUpRate += (float)value;
        }
        break;

        case EffectBase.Type.CosBuriBuriScoreUp_1:
        case EffectBase.Type.CosBuriBuriScoreUp_2:
        {
          this.buriburiScoreUpRate += (float)value;
        }
        break;

        // 倍率系のスキル効果については重複した場合、低い効果を優先する
        case EffectBase.Type.Defeat_Magnet:
        case EffectBase.Type.Defeat_Rocket:
        case EffectBase.Type.Defeat_Ladder:
        case EffectBase.Type.Defeat_Barrier:
        case EffectBase.Type.Defeat_Giant:
        case EffectBase.Type.Distance_Rocket:
        case EffectBase.Type.Distance_Magnet:
        case EffectBase.Type.Distance_Ladder:
        case EffectBase.Type.Distance_Gigantic:
        case EffectBase.Type.DoubleJump_Rocket:
        case EffectBase.Type.DoubleJump_Magnet:
        case EffectBase.Type.DoubleJump_Ladder:
        case EffectBase.Type.DoubleJump_Barrier:
        case EffectBase.Type.DoubleJump_Giant:
        case EffectBase.Type.TripleJump_Rocket:
        case EffectBase.Type.TripleJump_Magnet:
        case EffectBase.Type.TripleJump_Ladder:
        case EffectBase.Type.TripleJump_Barrier:
        case EffectBase.Type.TripleJump_Giant:
        case EffectBase.Type.Defeat_Shadow:
            // The smaller of the stored value and the incoming value is taken first, and that
            // result is then scaled by skill-up.
            value = this.skillEffect.ContainsKey(key) ? Mathf.Min(this.skillEffect[key], (float)value) : (float)value;
            this.skillEffect[key] = CheckSkillEffectUp(key, value, "supporter");
            break;

        // それ以外の効果は単純に重ね掛けする
        default:
            if (false == this.skillEffect.ContainsKey(key)) this.skillEffect[key] = 0.0f;
            // Only the new contribution is scaled, so a value already stored by an earlier key
            // keeps its own scaling.
            this.skillEffect[key] += CheckSkillEffectUp(key, (float)value, "supporter");
            break;
        }
    }

    // コスプレカードスキルの効果を反映する
    void ApplyCosplaySkillEffectParams(EffectBase.Type key, float value)
    {
        // The existing-key branch combines with a value that was usually stored by the supporter
        // merge; the else branch creates the entry.
        if (this.skillEffect.ContainsKey(key))
        {
            switch (key)
            {
            // 倍率系のスキル効果については重複した場合、低い効果を優先する
            case EffectBase.Type.Defeat_Magnet:
            case EffectBase.Type.Defeat_Rocket:
            case EffectBase.Type.Defeat_Ladder:
            case EffectBase.Type.Defeat_Barrier:
            case EffectBase.Type.Defeat_Giant:
            case EffectBase.Type.Distance_Rocket:
            case EffectBase.Type.Distance_Magnet:
            case EffectBase.Type.Distance_Ladder:
            case EffectBase.Type.Distance_Gigantic:
            case EffectBase.Type.DoubleJump_Rocket:
            case EffectBase.Type.DoubleJump_Magnet:
            case EffectBase.Type.DoubleJump_Ladder:
            case EffectBase.Type.DoubleJump_Barrier:
            case EffectBase.Type.DoubleJump_Giant:
            case EffectBase.Type.TripleJump_Rocket:
            case EffectBase.Type.TripleJump_Magnet:
            case EffectBase.Type.TripleJump_Ladder:
            case EffectBase.Type.TripleJump_Barrier:
            case EffectBase.Type.TripleJump_Giant:
            case EffectBase.Type.Defeat_Shadow:
                // Same rule as for supporters: the minimum is taken first and scaled afterwards.
                value = Mathf.Min(this.skillEffect[key], value);
                this.skillEffect[key] = CheckSkillEffectUp(key, value, "cosplay");
                break;

            // スコアアップ（おとも）の効果はボーナス効果加算後の値を使う
            case EffectBase.Type.FallObject_Heart:
                // The larger of the supporter-derived rate and the adult rate is used. With 11000
                // and 12000 the adult rate applies, and a value of 500 becomes 600 before any
                // skill-up scaling.
                double heartBonus = Mathf.Max(this.heartScoreUpRate, this.adultHeartScoreUpRate);
                value = (float)(heartBonus * value / 10000.0);
                this.skillEffect[key] += CheckSkillEffectUp(key, value, "cosplay");
                break;

            case EffectBase.Type.FallObject_BuriBuri:
                double buriburiBonus = Mathf.Max(this.buriburiScoreUpRate, this.adultBuriburiScoreUpRate);
                value = (float)(buriburiBonus * value / 10000.0);
                this.skillEffect[key] += CheckSkillEffectUp(key, value, "cosplay");
                break;

            // それ以外の効果は単純に重ね掛けする
            default:
                // Any other effect type adds its scaled value to the stored one.
                this.skillEffect[key] += CheckSkillEffectUp(key, value, "cosplay");
                break;
            }
        }
        else
        {
            switch (key)
            {
            // スコアアップ（おとも）の効果はボーナス効果加算後の値に設定する
            case EffectBase.Type.FallObject_Heart:
                // Same scaling as the existing-key branch, but the result replaces the entry
                // instead of adding to it.
                double heartBonus = Mathf.Max(this.heartScoreUpRate, this.adultHeartScoreUpRate);
                value = (float)(heartBonus * value / 10000.0);
                this.skillEffect[key] = CheckSkillEffectUp(key, value, "cosplay");
                break;

            case EffectBase.Type.FallObject_BuriBuri:
                double buriburiBonus = Mathf.Max(this.buriburiScoreUpRate, this.adultBuriburiScoreUpRate);
                value = (float)(buriburiBonus * value / 10000.0);
                this.skillEffect[key] = CheckSkillEffectUp(key, value, "cosplay");
                break;

            default:
                // Any other first value is stored after skill-up scaling.
                this.skillEffect[key] = CheckSkillEffectUp(key, value, "cosplay");
                break;
            }
        }
    }

    // スキルアップの効果を反映する
    float CheckSkillEffectUp(EffectBase.Type effectID, float effectValue, string kind)
    {
        // 大人スキルレベルの効果を受けていない
        if (!this.skillUpEffectHave) return effectValue;

        // スキルアップの効果がある場合、スキルアップの効果は Skip
        if (effectID == this.skillUpEffectID) return effectValue;

        // 各効果の場合、スキルアップに連動するチェック
        if (kind == "cosplay")
        {
            // Each source is scaled only if the active skill-up entry allows that source; a kind
            // string other than the three names skips these checks.
            if (!this.skillUpFlgDicDetail[this.skillUpEffectID].cosplayFlg) return effectValue;
        }
        else if (kind == "supporter")
        {
            if (!this.skillUpFlgDicDetail[this.skillUpEffectID].supporterFlg) return effectValue;
        }
        else if (kind == "adult")
        {
            if (!this.skillUpFlgDicDetail[this.skillUpEffectID].adultFlg)  return effectValue;
        }

        // 母数がない場合、Skip
        if (this.beforeAdultSkillEffect[this.skillUpEffectID].value == 0) return effectValue;

        // Starts from the unscaled value, so effects that do not match the type checks below come
        // back unchanged.
        float resultEffectValue = effectValue;

        // スコアアップの場合
        if (this.skillUpFlgDicDetail[this.skillUpEffectID].kind == 1)
        {
            // Score kind: the value is multiplied by 1 + skill-up value / 10000. A skill-up value
            // of 2000 gives 1.2, so a score-up value of 500 becomes 600.
            if (EffectBase.IsKindOfScoreUp(effectID))
            {
                resultEffectValue *= this.beforeAdultSkillEffect[this.skillUpEffectID].value / 10000f + 1f;
            }
        }
        // 時間プラスの場合
        else
        {
            // The time kind applies only to effects that EffectBase.IsKindOfTimePlus reports, and
            // uses the same multiplier formula.
            if (this.skillUpFlgDicDetail[this.skillUpEffectID].kind == 2 && EffectBase.IsKindOfTimePlus(effectID))
            {
                resultEffectValue *= this.beforeAdultSkillEffect[this.skillUpEffectID].value / 10000f + 1f;
            }
        }

        // The scaled or unchanged value goes back to the caller, which decides whether it replaces
        // or is added to the stored entry.
        return resultEffectValue;
    }

    /// <summary>
    /// パラメータを初期化
    /// </summary>
    public void Clear()
    {
        // A full reset between runs. It also clears the dictionaries that ApplyAdultEffectParams
        // fills with Add, so the next apply does not meet duplicate keys.
        this.spinningScoreRate = 0u;
        this.glideDuration = 0u;
        this.fireDuration = 0u;
        this.dashDuration = 0u;
        this.ladderDuration = 0u;
        this.magnetDuration = 0u;
        this.giantDuration = 0u;
        this.shadowDuration = 0u;
        this.barrierHP = 0;
        this.reviveHP = 0;
        this.tripleJump = false;
        this.needHeartFactory = false;
        this.needBuriBuriFactory = false;
        this.needYumergyFactory = false;
        this.ResistOnion = false;						// タマネギ無効
	    this.ResistPimento = false;						// ピーマン無効
        this.ResistBlackCloud = false;					// 黒雲無効
        this.ResistGas = false;							// ガス無効
        this.ResistCactus = false;						// サボテン無効
        this.ResistCarrot = false;						// 人参無効
        this.ResistBroccoli = false;					// ブロッコリー無効
        this.ResistTomato = false;						// トマト無効
        this.ResistEggplant = false;					// ナス無効
        this.ResistPumpkin = false;						// カボチャ無効
        this.ResistSoldier = false;						// 兵隊豆無効
        this.ResistNursepaddy = false;					// つぼみちゃん無効
        this.Donuts_Magnet = false;						// ドーナツマグネット
        this.Cakes_Magnet = false;						// ショートケーキマグネット
        this.Cookies_Magnet = false;					// クッキーマグネット
        this.Chocobi_Magnet = false;					// チョコビマグネット
        this.Last_Spurt = false;						// ラストスパート
        this.Confetties_Magnet = false;                 // コンフェッティマグネット
        this.Candys_Magnet = false;                     // キャンディマグネット
        this.CottonCandy_Magnet = false;                // コットンキャンディマグネット
        this.Macaron_Magnet = false;                    // マカロンマグネット
        this.Curry_Magnet = false;                      // カレーマグネット
        this.Medal_Magnet = false;                      // メダルマグネット
        this.ResistRedPimento = false;					// レッドピーマン無効
        this.ResistYellowPimento = false;				// イエローピーマン無効
        this.ResistGreenPimento = false;				// グリーンピーマン無効

        // Both factory lifetimes go back to zero; AsApplyingAsPossible only adds to
        // grilledFactoryLifeTime, so it needs this reset first.
        this.chocobiFactoryLifeTime = 0u;
        this.grilledFactoryLifeTime = 0u;

        // Both rate pairs go back to 10000, the 1.0 multiplier that the merges add bonuses to.
        this.heartScoreUpRate = 10000u;
        this.buriburiScoreUpRate = 10000u;
        
        this.adultHeartScoreUpRate = 10000u;
        this.adultBuriburiScoreUpRate = 10000u;

        // Enemy drop and score tables are reset, so run_setting rows and the drop effects in
        // AsApplyingAsPossible start from the initial state.
        EnemyParameters.Initialize();
        SweetsParameters.Initialize();

        this.addEventPoint.Clear();
        // Clear sets 0 here, whereas Initialize sets 150 and 1000.
        this.medalAdjust = 0u;
        this.expAdjust = 0u;
        // firePointNorma is not reset: the previous value is kept unless it is below 1.
        if (this.firePointNorma < 1) this.firePointNorma = 600;
        // Clear is the only reset that drops supporterLv. Neither reset touches the remote
        // overwrite, effectparams or groundSprites.
        this.supporterLv = null;
        this.cosplaySkillEffect.Clear();
        this.supporterSkillEffect.Clear();
        this.areaList.Clear();
        this.fireAreaList.Clear();
        this.skillEffect.Clear();
        this.beforeAdultSkillEffect.Clear();
        this.adultSkillEffect.Clear();

        return;
    }

    /// <summary>
    /// 各項目のパラメータを初期化する
    /// </summary>
    public void RefreshParameter()
    {
        // Performs the same resets as Clear, except that supporterLv is kept.
        this.spinningScoreRate = 0u;
        this.glideDuration = 0u;
        this.fireDuration = 0u;
        this.dashDuration = 0u;
        this.ladderDuration = 0u;
        this.magnetDuration = 0u;
        this.giantDuration = 0u;
        this.shadowDuration = 0u;
        this.barrierHP = 0;
        this.reviveHP = 0;
        this.tripleJump = false;
        this.needHeartFactory = false;
        this.needBuriBuriFactory = false;
        this.needYumergyFactory = false;
        this.ResistOnion = false;						// タマネギ無効
	    this.ResistPimento = false;						// ピーマン無効
        this.ResistBlackCloud = false;					// 黒雲無効
        this.ResistGas = false;							// ガス無効
        this.ResistCactus = false;						// サボテン無効
        this.ResistCarrot = false;						// 人参無効
        this.ResistBroccoli = false;					// ブロッコリー無効
        this.ResistTomato = false;						// トマト無効
        this.ResistEggplant = false;					// ナス無効
        this.ResistPumpkin = false;						// カボチャ無効
        this.ResistSoldier = false;						// 兵隊豆無効
        this.ResistNursepaddy = false;					// つぼみちゃん無効
        this.Donuts_Magnet = false;						// ドーナツマグネット
        this.Cakes_Magnet = false;						// ショートケーキマグネット
        this.Cookies_Magnet = false;					// クッキーマグネット
        this.Chocobi_Magnet = false;					// チョコビマグネット
        this.Last_Spurt = false;						// ラストスパート
        this.Confetties_Magnet = false;                 // コンフェッティマグネット
        this.Candys_Magnet = false;                     // キャンディマグネット
        this.CottonCandy_Magnet = false;                // コットンキャンディマグネット
        this.Macaron_Magnet = false;                    // マカロンマグネット
        this.Curry_Magnet = false;                      // カレーマグネット
        this.Medal_Magnet = false;                      // メダルマグネット
        this.ResistRedPimento = false;					// レッドピーマン無効
        this.ResistYellowPimento = false;				// イエローピーマン無効
        this.ResistGreenPimento = false;				// グリーンピーマン無効
        
        this.chocobiFactoryLifeTime = 0u;
        this.grilledFactoryLifeTime = 0u;

        this.heartScoreUpRate = 10000u;
        this.buriburiScoreUpRate = 10000u;
        
        this.adultHeartScoreUpRate = 10000u;
        this.adultBuriburiScoreUpRate = 10000u;
        
        // Enemy and sweets tables are re-initialised here as well.
        EnemyParameters.Initialize();
        SweetsParameters.Initialize();
        
        this.addEventPoint.Clear();
        this.medalAdjust = 0u;
        this.expAdjust = 0u;
        // The same floor rule as in Clear: the norma is changed only when it is below 1.
        if (this.firePointNorma < 1) this.firePointNorma = 600;
        this.areaList.Clear();
        this.fireAreaList.Clear();
        this.cosplaySkillEffect.Clear();
        this.supporterSkillEffect.Clear();
        this.skillEffect.Clear();
        this.beforeAdultSkillEffect.Clear();
        this.adultSkillEffect.Clear();
        
        return;
    }

    /// <summary>
    /// チュートリアル用のパラメータをセットする
    /// </summary>
    public void SetTutorial()
    {
        // Must run after the reset methods, because they re-initialise EnemyParameters and would
        // undo these values. Flying enemies get a drop rate of 100 and weights 8, 4, 2 and 1,
        // halving at each level.
        EnemyParameters.SetDropRate(RunSetting.Enemy.FlyingEnemy, 100f);
        EnemyParameters.SetDropWeight(RunSetting.Enemy.FlyingEnemy, RunSetting.DropSweets.Lv1, 8);
        EnemyParameters.SetDropWeight(RunSetting.Enemy.FlyingEnemy, RunSetting.DropSweets.Lv2, 4);
        EnemyParameters.SetDropWeight(RunSetting.Enemy.FlyingEnemy, RunSetting.DropSweets.Lv3, 2);
        EnemyParameters.SetDropWeight(RunSetting.Enemy.FlyingEnemy, RunSetting.DropSweets.Lv4, 1);
    }

    /// <summary>
    /// Five slots are created in the constructor; this class never fills or resets them.
    /// </summary>
    public Sprite[] groundSprites { get; set; }                             // グラウンドが使用している画像のリスト
    /// <summary>
    /// Rebuilt by the AreaEnabled rows on each apply; Initialize, Clear and RefreshParameter empty
    /// it.
    /// </summary>
    public HashSet<int> areaList { get; private set; }                      // 使用できるグラウンドの一覧
    /// <summary>
    /// Same lifecycle as areaList, driven by the FireAreaEnabled rows.
    /// </summary>
    public HashSet<int> fireAreaList { get; private set; }                  // fireで使用できるグラウンドの一覧

    /// <summary>
    /// Turns the merged effects into run state. It only sets flags to true and adds to durations,
    /// so it relies on a prior reset and must run after the merge steps.
    /// </summary>
    private void AsApplyingAsPossible()
    {
        //  おともハート
        if (this.skillEffect.ContainsKey(EffectBase.Type.FallObject_Heart) || adultSkillEffect.ContainsKey(EffectBase.Type.FallObject_Heart))
        {
            // An adult-only FallObject effect also raises the flag, because adultSkillEffect is
            // checked as well.
            this.needHeartFactory = true;
        }

        //  おともブリブリ
        if (this.skillEffect.ContainsKey(EffectBase.Type.FallObject_BuriBuri) || adultSkillEffect.ContainsKey(EffectBase.Type.FallObject_BuriBuri))
        {
            this.needBuriBuriFactory = true;
        }

        //  おともユマージー
        if (this.skillEffect.ContainsKey(EffectBase.Type.FallObject_Yumergy) || adultSkillEffect.ContainsKey(EffectBase.Type.FallObject_Yumergy))
        {
            this.needYumergyFactory = true;
        }

        // ちかあんちゃん
        if (this.skillEffect.ContainsKey(EffectBase.Type.DropObject_Gem))
        {
            // Enemy ids 26 down to 0 (27 in all) are each given the skill value divided by 100 as
            // their drop rate, for example 5000 gives 50. All drop weights 0 to 11 are cleared,
            // and then gem weights 60, 30 and 10 are set, which sum to 100.
            for (int i = 26; i >= 0; i--)
            {
                RunSetting.Enemy enemy = (RunSetting.Enemy)i;
                EnemyParameters.SetDropRate(enemy, (float)this.skillEffect[EffectBase.Type.DropObject_Gem] / 100f);

                for (int j = 11; j >= 0; j--)
                {
                    EnemyParameters.SetDropWeight(enemy, (RunSetting.DropSweets)j, 0);
                }

                EnemyParameters.SetDropWeight(enemy, RunSetting.DropSweets.GemLv1, 60);
                EnemyParameters.SetDropWeight(enemy, RunSetting.DropSweets.GemLv2, 30);
                EnemyParameters.SetDropWeight(enemy, RunSetting.DropSweets.GemLv3, 10);
            }
        }

        // ギャングドロップ
        if (this.skillEffect.ContainsKey(EffectBase.Type.DropObject_RedPant))
        {
            // This block rewrites every enemy again, so when several drop effects are present the
            // later block wins: gem, then red pant, then grilled.
            for (int i = 26; i >= 0; i--)
            {
                RunSetting.Enemy enemy = (RunSetting.Enemy)i;
                EnemyParameters.SetDropRate(enemy, (float)this.skillEffect[EffectBase.Type.DropObject_RedPant] / 100f);

                for (int j = 11; j >= 0; j--)
                {
                    EnemyParameters.SetDropWeight(enemy, (RunSetting.DropSweets)j, 0);
                }

                EnemyParameters.SetDropWeight(enemy, RunSetting.DropSweets.RedPant, 100);
            }
        }

        // ぶたにくのろし
        if (this.skillEffect.ContainsKey(EffectBase.Type.DropObject_Grilled))
        {
            // Grilled is the last of the three blocks, so its drop rate and weights replace any
            // set by the gem or red pant blocks.
            for (int i = 26; i >= 0; i--)
            {
                RunSetting.Enemy enemy = (RunSetting.Enemy)i;
                EnemyParameters.SetDropRate(enemy, (float)this.skillEffect[EffectBase.Type.DropObject_Grilled] / 100f);

                for (int j = 11; j >= 0; j--)
                {
                    EnemyParameters.SetDropWeight(enemy, (RunSetting.DropSweets)j, 0);
                }

                EnemyParameters.SetDropWeight(enemy, RunSetting.DropSweets.Grilled, 100);
            }
        }


        // 空中一回転スコアアップ
        if (EffectUtil.IsEnable(EffectBase.Type.ScoreUp_Spin))
        {
            // The value from EffectUtil is added to the spin rate, which SpinRate rows may already
            // have set.
            this.spinningScoreRate += EffectUtil.GetValue(EffectBase.Type.ScoreUp_Spin, 10000u);
        }

        // ラダー効果時間プラス
        if (EffectUtil.IsEnable(EffectBase.Type.TimePlus_Ladder))
        {
            // Each TimePlus effect adds to the duration left by Initialize and any DefaultTime
            // row, so the order of ApplyRunSetting before this method matters.
            this.ladderDuration += EffectUtil.GetValue(EffectBase.Type.TimePlus_Ladder, 100u);
        }

        // マグネット効果時間プラス
        if (EffectUtil.IsEnable(EffectBase.Type.TimePlus_Magnet))
        {
            this.magnetDuration += EffectUtil.GetValue(EffectBase.Type.TimePlus_Magnet, 100u);
        }

        // ロケット効果時間プラス
        if (EffectUtil.IsEnable(EffectBase.Type.TimePlus_Rocket))
        {
            this.dashDuration += EffectUtil.GetValue(EffectBase.Type.TimePlus_Rocket, 100u);
        }

        // ファイア効果時間プラス
        if (EffectUtil.IsEnable(EffectBase.Type.TimePlus_Fire))
        {
            this.fireDuration += EffectUtil.GetValue(EffectBase.Type.TimePlus_Fire, 100u);
        }

        // ジャイアント効果時間プラス
        if (EffectUtil.IsEnable(EffectBase.Type.TimePlus_Giant))
        {
            this.giantDuration += EffectUtil.GetValue(EffectBase.Type.TimePlus_Giant, 100u);
        }

        // シャドウ効果時間プラス
        if (EffectUtil.IsEnable(EffectBase.Type.TimePlus_Shadow))
        {
            this.shadowDuration += EffectUtil.GetValue(EffectBase.Type.TimePlus_Shadow, 100u);
        }

        // グライダー効果時間プラス
        if (EffectUtil.IsEnable(EffectBase.Type.Skill_Gliding))
        {
            // Glide has no default time, so this is its only source apart from
            // SetGlideDurationTime.
            this.glideDuration += EffectUtil.GetValue(EffectBase.Type.Skill_Gliding, 100u);
        }

        if (EffectUtil.IsEnable(EffectBase.Type.Starting_Grilled))
        {
            // Adds to a lifetime that only Clear and RefreshParameter reset.
            this.grilledFactoryLifeTime += EffectUtil.GetValue(EffectBase.Type.Starting_Grilled, 100u);
        }

        // 三段ジャンプ（2段目で虹ジャンプを使用できるようにする）
        if (EffectUtil.IsEnable(EffectBase.Type.Skill_TripleJump))
        {
            // tripleJump is reset by Initialize and the reset methods, and is set only here.
            this.tripleJump = true;
        }

        if (EffectUtil.IsEnable(EffectBase.Type.Resist_Onion))
        {
            // Each Resist_ check sets its flag independently; effects that are not enabled leave
            // their flag unchanged.
            this.ResistOnion = true;
        }

        if (EffectUtil.IsEnable(EffectBase.Type.Resist_Pimento))
        {
            this.ResistPimento = true;
        }

        if (EffectUtil.IsEnable(EffectBase.Type.Resist_BlackCloud))
        {
            this.ResistBlackCloud = true;
        }

        if (EffectUtil.IsEnable(EffectBase.Type.Resist_Gas))
        {
            this.ResistGas = true;
        }

        if (EffectUtil.IsEnable(EffectBase.Type.Resist_Cactus))
        {
            this.ResistCactus = true;
        }

        if (EffectUtil.IsEnable(EffectBase.Type.Resist_RedPimento))
        {
            this.ResistRedPimento = true;
        }

        if (EffectUtil.IsEnable(EffectBase.Type.Resist_YellowPimento))
        {
            this.ResistYellowPimento = true;
        }

        if (EffectUtil.IsEnable(EffectBase.Type.Resist_GreenPimento))
        {
            this.ResistGreenPimento = true;
        }

        if (EffectUtil.IsEnable(EffectBase.Type.Resist_Carrot))
        {
            this.ResistCarrot = true;
        }

        if (EffectUtil.IsEnable(EffectBase.Type.Resist_Broccoli))
        {
            this.ResistBroccoli = true;
        }

        if (EffectUtil.IsEnable(EffectBase.Type.Resist_Tomato))
        {
            this.ResistTomato = true;
        }

        if (EffectUtil.IsEnable(EffectBase.Type.Resist_Eggplant))
        {
            this.ResistEggplant = true;
        }

        if (EffectUtil.IsEnable(EffectBase.Type.Resist_Pumpkin))
        {
            this.ResistPumpkin = true;
        }

        if (EffectUtil.IsEnable(EffectBase.Type.Resist_Soldier))
        {
            this.ResistSoldier = true;
        }

        if (EffectUtil.IsEnable(EffectBase.Type.Resist_Nursepaddy))
        {
            this.ResistNursepaddy = true;
        }

        // The magnet checks follow the same pattern and are set only when EffectUtil reports the
        // effect as enabled.
        if (EffectUtil.IsEnable(EffectBase.Type.Cookies_Magnet))
        {
            this.Cookies_Magnet = true;
        }

        if (EffectUtil.IsEnable(EffectBase.Type.Donuts_Magnet))
        {
            this.Donuts_Magnet = true;
        }

        if (EffectUtil.IsEnable(EffectBase.Type.Cakes_Magnet))
        {
            this.Cakes_Magnet = true;
        }

        if (EffectUtil.IsEnable(EffectBase.Type.Chocobi_Magnet))
        {
            this.Chocobi_Magnet = true;
        }

        if (EffectUtil.IsEnable(EffectBase.Type.Confetties_Magnet))
        {
            this.Confetties_Magnet = true;
        }

        if (EffectUtil.IsEnable(EffectBase.Type.Candys_Magnet))
        {
            this.Candys_Magnet = true;
        }

        if (EffectUtil.IsEnable(EffectBase.Type.CottonCandy_Magnet))
        {
            this.CottonCandy_Magnet = true;
        }

        if (EffectUtil.IsEnable(EffectBase.Type.Macaron_Magnet))
        {
            this.Macaron_Magnet = true;
        }

        if (EffectUtil.IsEnable(EffectBase.Type.Curry_Magnet))
        {
            this.Curry_Magnet = true;
        }

        if (EffectUtil.IsEnable(EffectBase.Type.Medal_Magnet))
        {
            this.Medal_Magnet = true;
        }

        if (EffectUtil.IsEnable(EffectBase.Type.Last_Spurt))
        {
            // Last_Spurt is set here as a flag; the adult Last_Spurt pair keeps its param as its
            // second value.
            this.Last_Spurt = true;
        }
    }

     /// <summary>
    /// スピン・ダッシュの強制終了時に使用する
    /// </summary>
    public void SetGlideDurationTime(float glideTime)
    {
        // Replaces the glide duration directly, overriding anything AsApplyingAsPossible added.
        this.glideDuration = glideTime;
    }

    /// <summary>
    /// 大人スキルの効果時間を無効にする
    /// </summary>
    /// <param name="effect">スキル効果のID</param>
    public void SetAdultDurationOff(EffectBase.Type effect)
    {
        // Decides between removing the adult part alone and swapping in the non-adult value. When
        // EffectUtil.IsEnableSkill reports the effect, the adult value is compared with
        // skillEffect, and the method returns early, changing nothing, if the skill value is at
        // least as large.
        bool flg = false;
        if (EffectUtil.IsEnableSkill(effect))
        {
            // Both adultSkillEffect and skillEffect must hold this key whenever IsEnableSkill is
            // true, or the lookups throw.
            if (this.adultSkillEffect[effect].value > this.skillEffect[effect])
            {
                flg = true;
            }
            else
            {
                return;
            }
        }

        switch (effect)
        {
            // ラダー効果時間プラス
            case EffectBase.Type.TimePlus_Ladder:

                // The adult value is taken off in hundredths. For example, adult 300, skill 200
                // and ladderDuration 9.0 give 9.0 − 3.0 + 2.0 = 8.0 after the add below.
                this.ladderDuration -= this.adultSkillEffect[effect].value / 100f;

                // Without the swap flag only the adult part is removed.
                if (!flg) return;
                if (!EffectUtil.IsEnableSkill(effect)) return;

                this.ladderDuration += this.skillEffect[effect] / 100f;

                break;

            // マグネット効果時間プラス
            case EffectBase.Type.TimePlus_Magnet:

                // The magnet case follows the same rule as the ladder case, and the cases below
                // repeat it for their own durations.
                this.magnetDuration -= this.adultSkillEffect[effect].value / 100f;

                if (!flg) return;
                if (!EffectUtil.IsEnableSkill(effect)) return;

                this.magnetDuration += this.skillEffect[effect] / 100f;

                break;

            // ロケット効果時間プラス
            case EffectBase.Type.TimePlus_Rocket:

                this.dashDuration -= this.adultSkillEffect[effect].value / 100f;

                if (!flg) return;
                if (!EffectUtil.IsEnableSkill(effect)) return;

                this.dashDuration += this.skillEffect[effect] / 100f;

                break;

            // ファイア効果時間プラス
            case EffectBase.Type.TimePlus_Fire:

                this.fireDuration -= this.adultSkillEffect[effect].value / 100f;
                
                if (!flg) return;
                if (!EffectUtil.IsEnableSkill(effect)) return;
                
                this.fireDuration += this.skillEffect[effect] / 100f;
                
                break;

            // ジャイアント効果時間プラス
            case EffectBase.Type.TimePlus_Giant:

                this.giantDuration -= this.adultSkillEffect[effect].value / 100f;
                
                if (!flg) return;
                if (!EffectUtil.IsEnableSkill(effect)) return;
                
                this.giantDuration += this.skillEffect[effect] / 100f;
                
                break;

            // シャドウ効果時間プラス
            case EffectBase.Type.TimePlus_Shadow:

                this.shadowDuration -= this.adultSkillEffect[effect].value / 100f;
                
                if (!flg) return;
                if (!EffectUtil.IsEnableSkill(effect)) return;
                
                this.shadowDuration += this.skillEffect[effect] / 100f;
                
                break;

            // Effect types outside these six leave every duration unchanged.
            default:
                break;
        }
    }

    /// <summary>
    /// 大人スキル空中一回転スコアアップの効果を無効にする
    /// </summary>
    public void SetAdultScoreUpSpinOff()
    {
        // 大人スキルの効果のみを解除する場合
        if (!this.skillEffect.ContainsKey(EffectBase.Type.ScoreUp_Spin))
        {
            // With no non-adult spin value, only the adult part is taken off, in ten-thousandths:
            // 2000 lowers the rate by 0.2. The adult entry must exist.
            this.spinningScoreRate -= this.adultSkillEffect[EffectBase.Type.ScoreUp_Spin].value / 10000f;
            return;
        }

        // The rate is swapped only when the non-adult value is smaller. Adult 2000 and skill 1000
        // give −0.2 + 0.1, so the rate drops by 0.1; if the skill value is larger, nothing
        // changes.
        if (this.skillEffect[EffectBase.Type.ScoreUp_Spin] < this.adultSkillEffect[EffectBase.Type.ScoreUp_Spin].value)
        {
            this.spinningScoreRate -= this.adultSkillEffect[EffectBase.Type.ScoreUp_Spin].value / 10000f;

            this.spinningScoreRate += this.skillEffect[EffectBase.Type.ScoreUp_Spin] / 10000f;
        }
    }

    /// <summary>
    /// 大人スキルの持続時間をゼロに設定する
    /// </summary>
    /// <param name="effect">スキル効果のID</param>
    public void SetAdultSecondZero(EffectBase.Type effect)
    {
        // The entry is read, its second set and then written back, so the change reaches the
        // dictionary whether the pair is copied on read or not. The key must exist.
        AdultSkillPair temp = this.adultSkillEffect[effect];
        temp.second = 0f;
        this.adultSkillEffect[effect] = temp;
    }

    /// <summary>
    /// 大人スキルのハートスキル効果値を、おともハート効果に設定する
    /// </summary>
    public void SetAdultHeartSkillEffect()
    {
        // Rebuilds the heart value from the raw supporter value plus the cosplay value scaled by
        // heartScoreUpRate only, with no skill-up scaling. For example, supporter 200, cosplay 500
        // and rate 11000 give 750.
        float heartSkillValue = 0f;
        if (this.supporterSkillEffect.ContainsKey(EffectBase.Type.FallObject_Heart))
        {
            heartSkillValue += this.supporterSkillEffect[EffectBase.Type.FallObject_Heart];
        }
        
        if (this.cosplaySkillEffect.ContainsKey(EffectBase.Type.FallObject_Heart))
        {
            heartSkillValue += (float)((double)this.cosplaySkillEffect[EffectBase.Type.FallObject_Heart]
                                           * (double)heartScoreUpRate / 10000.0);
        }

        // The rebuilt value is written only if the key is already in skillEffect, so this never
        // adds a new heart entry.
        if (this.skillEffect.ContainsKey(EffectBase.Type.FallObject_Heart))
        {
            this.skillEffect[EffectBase.Type.FallObject_Heart] = heartSkillValue;
        }
    }

    /// <summary>
    /// 大人スキルのブリブリスキル効果値を、おともブリブリ効果に設定する
    /// </summary>
    public void SetAdultBuriBuriSkillEffect()
    {
        // Same rebuild for BuriBuri, using buriburiScoreUpRate.
        float buriBuriSkillValue = 0f;
        if (this.supporterSkillEffect.ContainsKey(EffectBase.Type.FallObject_BuriBuri))
        {
            buriBuriSkillValue += this.supporterSkillEffect[EffectBase.Type.FallObject_BuriBuri];
        }

        if (this.cosplaySkillEffect.ContainsKey(EffectBase.Type.FallObject_BuriBuri))
        {
            buriBuriSkillValue += (float)((double)this.cosplaySkillEffect[EffectBase.Type.FallObject_BuriBuri]
                                              * (double)buriburiScoreUpRate / 10000.0);
        }

        // As with heart, an absent key stays absent.
        if (this.skillEffect.ContainsKey(EffectBase.Type.FallObject_BuriBuri))
        {
            this.skillEffect[EffectBase.Type.FallObject_BuriBuri] = buriBuriSkillValue;
        }
    }

    /// <summary>
    /// 大人スキルのスコアーアーッププラスを、コーススキルとサポータスキルの効果値に設定する
    /// </summary>
    public void SetAdultScoreUpPlusOff()
    {
        // For score-up keys, skillEffect is set to the raw cosplay value plus the raw supporter
        // value, which drops any skill-up scaling.
        foreach (var item in this.cosplaySkillEffect)
        {
            if (!EffectBase.IsKindOfScoreUp(item.Key)) continue;
            this.skillEffect[item.Key] = this.cosplaySkillEffect[item.Key];
            if (this.supporterSkillEffect.ContainsKey(item.Key))
            {
                this.skillEffect[item.Key] += this.supporterSkillEffect[item.Key];
            }
        }

        // This covers score-up keys that exist only on the supporter side; keys present on both
        // sides produce the same sum in both loops.
        foreach (var item in this.supporterSkillEffect)
        {
            if (!EffectBase.IsKindOfScoreUp(item.Key)) continue;
            this.skillEffect[item.Key] = this.supporterSkillEffect[item.Key];
            if (this.cosplaySkillEffect.ContainsKey(item.Key))
            {
                this.skillEffect[item.Key] += this.cosplaySkillEffect[item.Key];
            }
        }
    }

    /// <summary>
    /// 大人スキルの持続時間プラスを、コーススキルとサポータスキルの効果値に設定する
    /// </summary>
    public void SetAdultTimePlusOff()
    {
        // Same rebuild as SetAdultScoreUpPlusOff, but limited to the time-plus keys.
        foreach(var item in this.cosplaySkillEffect)
        {
            if (!EffectBase.IsKindOfTimePlus(item.Key)) continue;
            this.skillEffect[item.Key] = this.cosplaySkillEffect[item.Key];
            if(this.supporterSkillEffect.ContainsKey(item.Key))
            {
                this.skillEffect[item.Key] += this.supporterSkillEffect[item.Key];
            }
        }

        foreach(var item in this.supporterSkillEffect)
        {
            if (!EffectBase.IsKindOfTimePlus(item.Key)) continue;
            this.skillEffect[item.Key] = this.supporterSkillEffect[item.Key];
            if(this.cosplaySkillEffect.ContainsKey(item.Key))
            {
                this.skillEffect[item.Key] += this.cosplaySkillEffect[item.Key];
            }
        }

        // After the rebuild, each magnet flag is switched on if its key is present in skillEffect;
        // no flag is switched off.
        if (this.skillEffect.ContainsKey(EffectBase.Type.Confetties_Magnet))
        {
            this.Confetties_Magnet = true;
        }
        
        if (this.skillEffect.ContainsKey(EffectBase.Type.Candys_Magnet))
        {
            this.Candys_Magnet = true;
        }
        
        if (this.skillEffect.ContainsKey(EffectBase.Type.CottonCandy_Magnet))
        {
            this.CottonCandy_Magnet = true;
        }
        
        if (this.skillEffect.ContainsKey(EffectBase.Type.Macaron_Magnet))
        {
            this.Macaron_Magnet = true;
        }
        
        if (this.skillEffect.ContainsKey(EffectBase.Type.Curry_Magnet))
        {
            this.Curry_Magnet = true;
        }
        
        if (this.skillEffect.ContainsKey(EffectBase.Type.Medal_Magnet))
        {
            this.Medal_Magnet = true;
        }
        
        if (this.skillEffect.ContainsKey(EffectBase.Type.Confetties_Magnet))
        {
            this.Confetties_Magnet = true;
        }
        
        if (this.skillEffect.ContainsKey(EffectBase.Type.Candys_Magnet))
        {
            this.Candys_Magnet = true;
        }
        
        if (this.skillEffect.ContainsKey(EffectBase.Type.CottonCandy_Magnet))
        {
            this.CottonCandy_Magnet = true;
        }
        
        if (this.skillEffect.ContainsKey(EffectBase.Type.Macaron_Magnet))
        {
            this.Macaron_Magnet = true;
        }
        
        if (this.skillEffect.ContainsKey(EffectBase.Type.Curry_Magnet))
        {
            this.Curry_Magnet = true;
        }
        
        if (this.skillEffect.ContainsKey(EffectBase.Type.Medal_Magnet))
        {
            this.Medal_Magnet = true;
        }
    }
}
