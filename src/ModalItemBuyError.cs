using UnityEngine;

/// <summary>
/// 課金時エラー購入画面の制御スクリプト
/// </summary>
public class ModalItemBuyError : MonoBehaviour
{

}
