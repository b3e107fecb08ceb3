/*
 * Static table of score, fire points, drop rate and sweets drop weights for each enemy type,
 * indexed by the RunSetting.Enemy value. Initialize must run before any setter or getter, since it
 * allocates the 27 entries and replaces any earlier table. EnemyController reads these values
 * through its properties when an enemy is defeated.
 */
using UnityEngine;

// 敵のパラメータ
public static class EnemyParameters
{
    // 敵パラメータ
    private class Parameter
    {
        public int score;
        public int firePoint;
        public float dropRate;
        public int[] dropWeight;
    }

    // パラメータテーブル
    private static Parameter[] parameters;

    // 初期化
    public static void Initialize()
    {
        parameters = new Parameter[27];
        for (int i = 26; i >= 0; i--)
        {
            parameters[i] = new Parameter();
        }
    }

    // 敵が倒された時に獲得できるスコアの設定
    public static void SetScore(RunSetting.Enemy enemy, int score)
    {
        parameters[(int)enemy].score = score;
    }

    // 敵が倒された時に獲得できるスコアの取得
    public static int GetScore(RunSetting.Enemy enemy)
    {
        return parameters[(int)enemy].score;
    }

    // 敵が倒された時に増加する火の玉ゲージ加算値の設定
    public static void SetFirePoint(RunSetting.Enemy enemy, int firePoint)
    {
        parameters[(int)enemy].firePoint = firePoint;
    }

    // 敵が倒された時に増加する火の玉ゲージ加算値の取得
    public static int GetFirePoint(RunSetting.Enemy enemy)
    {
        return parameters[(int)enemy].firePoint;
    }

    // 敵が倒された時にお菓子アイテムを落とす確率の設定
    public static void SetDropRate(RunSetting.Enemy enemy, float rate)
    {
        parameters[(int)enemy].dropRate = rate;
    }

    // 敵が倒された時にお菓子アイテムを落とす確率の取得
    public static float GetDropRate(RunSetting.Enemy enemy)
    {
        return parameters[(int)enemy].dropRate;
    }

    // 敵が倒された時に落とすお菓子アイテムの重みの設定
    public static void SetDropWeight(RunSetting.Enemy enemy, RunSetting.DropSweets sweets, int weight)
    {
        int index = (int)enemy;
        if (parameters[index].dropWeight == null)
        {
            // The weight array is created on first use with 12 slots indexed by
            // RunSetting.DropSweets. Sweets that are never set keep weight 0, and enemy types
            // never given a weight keep a null array.
            parameters[index].dropWeight = new int[12];
        }
        parameters[index].dropWeight[(int)sweets] = weight;
    }

    // 敵が倒された時に落とすお菓子アイテムを重みに応じて選択
    public static int GetDropSweetsIndex(RunSetting.Enemy enemy)
    {
        Parameter obj = parameters[(int)enemy];
        // -1 tells the caller that no drop is configured for this type.
        if (obj.dropWeight == null)
        {
            // お菓子を落とす設定がないので、お菓子を落としてこない
            return -1;
        }

        // 重み付きの選択
        return Util.RandomSelectIndex(obj.dropWeight);
    }
}
