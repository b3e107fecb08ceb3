using System.Collections.Generic;
using System.Globalization;

public class BattleSetting : RecordBase<BattleSetting>
{
    /// <summary>Battle play mode; equals the battle scene's gameModeType while a round is played.</summary>
    public static class GameMode { public const int Practice = (int)BattleSceneController.GameModeType.GamePlay; }

    /// <summary>
    /// マスタwdbのbattle_settingIDに関する定数
    /// </summary>
    public enum SettingType
    {
        /// <summary>
        /// These values are the master's setting ids, so changing one breaks the lookup.
        /// </summary>
        AreaEnabled = 500,
        MissionTypeID = 1003,

        GroupWeight = 1100,
        ItemBoxGroupWeight = 1101,
        DropRate = 1200,
        ItemWeight = 1300,

        FirePointNorma = 2000,

        SweetsRevivalTime = 5000,
        EnemyRevivalTime = 5100,
        ItemBoxRevivalTime = 5200
    }

    /// <summary>
    /// 敵系の型
    /// </summary>
    public enum Enemy
    {
        /// <summary>
        /// Values count from 0 in declaration order, so inserting an entry shifts every later one.
        /// </summary>
        BlackCloud,
        FlyingEnemy,
        Meteo,
        Needle,
        NormalEnemy,
        TallEnemy,
        Banana
    }

    /// <summary>
    /// スイーツ抽選キャラクターの型
    /// </summary>
    public enum DropSweets
    {
        Lv1,
        Lv2,
        Lv3,
        Lv4,
        GemLv1,
        GemLv2,
        GemLv3,
        RedPant
    }

   
    public BattleSetting(Dictionary<string, string> record)
    {
        // Ids missing from SettingType still cast without error. A missing key throws
        // KeyNotFoundException and a bad number throws FormatException.
        setting_id = (SettingType)int.Parse(record["setting_id"]);
        // float.Parse uses the invariant culture, so "0.5" reads the same in every locale.
        param1 = float.Parse(record["param1"], CultureInfo.InvariantCulture);
        param2 = float.Parse(record["param2"], CultureInfo.InvariantCulture);
        param3 = float.Parse(record["param3"], CultureInfo.InvariantCulture);
    }

    public SettingType setting_id { get; private set; }

    public float param1 { get; private set; }

    public float param2 { get; private set; }

    public float param3 { get; private set; }

    /// <summary>
    /// 暗黙变换
    /// </summary>
    /// <param name="record">Record.</param>
    public static implicit operator BattleSetting(Dictionary<string, string> record)
    {
        return new BattleSetting(record);
    }
}
