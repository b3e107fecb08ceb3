/*
 * Receives offer wall requests that carry a Tapjoy placement and shows that placement's content
 * through TapjoyManager; ButtonOfferWall publishes this topic.
 */
using System;
using Kuchen;
using UnityEngine;
using QuaveRio.Tapjoy;

/// <summary>
/// 広告ウォールオープンマネージャー
/// </summary>
public class AdWallOpenManager : MonoBehaviour
{
    /// <summary>
    /// アタッチした時点で呼ばれる
    /// </summary>
    void Awake()
    {
        this.SetSubsbribe();
    }

    /// <summary>
    /// メッセージを登録する
    /// </summary>
    private void SetSubsbribe()
    {
        Kuchen.GameObjectExtension.Subscribe<TapjoyPlacement.Placement>(this,"Ad.Open.OfferWall",(placement) => {

            TapjoyManager.ShowContent(placement,() =>{
                // Only the first of the three callbacks does anything: it opens the Tapjoy error
                // modal through the same Modal.Open topic and enum name that ButtonModalOpen
                // sends.
                this.Publish("Modal.Open",ButtonModalOpen.Modal.ModalTapjoyError.ToString());
            },() =>{
            },() => {
            });
        });
    }
}
