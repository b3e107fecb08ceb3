using UnityEngine;

// 敵のパラメータ定義
public class EnemyConstParameter : ScriptableObject
{
    // バーストエフェクトの有効状態
    public bool enableBurstEffect;

    // バーストエフェクトの開始位置オフセット値
    public Vector3 burstEffectPosition;

    // タックルエフェクトの有効状態
    public bool enableTackleEffect;

    // タックルエフェクトの開始位置オフセット値
    public Vector3 tackleEffectPosition;

    // スタンプエフェクトの有効状態
    public bool enableStampEffect;

    // スタンプエフェクトの開始位置オフセット値
    public Vector3 stampEffectPosition;

    // 踏みつけた時に跳ねる強さ
    public float hoppingForce = 25.5f;

    // お菓子をドロップさせた時の初速度
    public Vector2 dropItemVelocity = new Vector2(10.0f, 8.0f);

    // デフォルトのアニメーション名
    public string defaultAnimeName = string.Empty;

    // 倒された時のアニメーション名
    public string deadAnimeName = string.Empty;

    // 依存オブジェクト
    public EnemyDependencyObjectList dependencyObjects;
}
