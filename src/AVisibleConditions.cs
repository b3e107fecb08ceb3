using UnityEngine;

/// <summary>
/// 表示条件によってオブジェクトの表示を切り替える基底クラス
/// </summary>
public abstract class AVisibleConditions : MonoBehaviour
{
    /// <summary>
    /// 表示条件
    /// </summary>
    protected abstract bool IsVisibleCondition();

    /// <summary>
    /// Awake
    /// </summary>
    private void Awake()
    {
        // Visibility is decided once in Awake; later changes to the condition are not reflected.
        gameObject.SetActive(this.IsVisibleCondition());
    }
}
