using UnityEngine;
using UnityEngine.Events;

// 敵の位置セット処理
public class EnemyPositionCorrectionY : MonoBehaviour
{
    public float correctionValue;

    /// <summary>
    /// The offset is applied in Start and again on every OnEnable, including the first. It
    /// accumulates across each reuse of the object.
    /// </summary>
    private void Start()
    {
        Vector3 position = base.transform.position;
        position.y += this.correctionValue;
        base.transform.position = position;
    }

    private void OnEnable()
    {
        Vector3 position = base.transform.position;
        position.y += this.correctionValue;
        base.transform.position = position;
    }
}
