/*
 * Row type for the bargain prize list, identical to GachaBoxPrizeListIn.
 */
using UnityEngine;

public class BargainListIn : GachaBoxPrizeListIn {
}
