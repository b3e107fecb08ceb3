using UnityEngine;
using UnityEngine.Events;

// 敵の位置セット処理
public class EnemyPositionCorrectionY : MonoBehaviour
{
    public float correctionValue;

    /// <summary>
    /// The offset is applied once, in Start; a pooled enemy keeps it when it is enabled again.
    /// </summary>
    private void Start()
    {
        Vector3 position = base.transform.position;
        position.y += this.correctionValue;
        base.transform.position = position;
    }
}
