/*
 * Asset holding the effect and sweets prefabs that enemies take from pools.
 */
using UnityEngine;

// 敵の依存するオブジェクト候補の置き場
public class EnemyDependencyObjectList : ScriptableObject
{
    public GameObject[] effectList;
    public GameObject[] sweetsList;
}
