using UnityEngine;

/// <summary>
/// Payment panel of the gacha screen (prices and balances placed in the prefab); it adds no
/// behaviour of its own, the L10n variant derives from it.
/// </summary>
public class GachaPayment : MonoBehaviour
{
}
