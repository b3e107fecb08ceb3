/*
 * Shows a Tapjoy placement through TapjoyManager and turns off the box colliders on this object
 * and its children while the attempt is pending. They are re-enabled when content shows or is
 * dismissed, or 0.2 seconds after the error modal closes.
 */
using UnityEngine;
using System.Collections;
using Kuchen;
using QuaveRio;
using QuaveRio.Tapjoy;

namespace QuaveRio.Tapjoy
{
/**
 * TapjoyOfferWall
 * タップジョーのオファーウォールを表示するアタッチスクリプト
 * オファーウォールをクリック時に、UIが連続でクリックされない様にする
 * オファーウォールに動画広告が存在する為、オファーウォールをクリックして、その後本体に影響が出ない様にする
 * @since 2016.03.04
 * @version 1.0.0
 */
public class TapjoyOfferWall : MonoBehaviour {

	private TapjoyPlacement.Placement placement;
	/// <summary>
	/// When false, SetBoxCollider returns at once and colliders are never changed.
	/// </summary>
	public bool isDisabledBoxCollider = true;

	/**
	 * Awake
	 * アタッチされた時点でエラーポップアップを閉じたタイミングでcollider解除処理のイベントにサブスクライブする
	 */
	void Awake()
	{
		this.SubscribeAndStartCoroutine ("Modal.Close", CloseErrorModal);
	}

	/**
	 * OfferWall
	 * オファーウォールの表示処理を開始する
	 * オファーウォールの表示処理Coroutineを開始する
	 * @param placement 広告のplacement名
	 */
	public void OfferWall(TapjoyPlacement.Placement placement)
	{
		this.placement = placement;
		// The string form of StopCoroutine only stops coroutines started by name in string form,
		// as OpenOfferWall is started just below.
		StopCoroutine ("OpenOfferWall");
		StopCoroutine ("CloseErrorModal");
		StartCoroutine ("OpenOfferWall");
	}

	/**
	 * OpenOfferWall
	 * 広告の取得状態に関わらず、広告の表示をしようとする
	 * 現在の広告が用意出来ていない場合はエラーモーダルの表示、
	 * 広告表示が正常に表示された場合は広告終了時にオブジェクトのboxcolliderを有効にすることで
	 * 連続タップを防止している、
	 * 尚、広告が停止されれバエラー時もオブジェクトのboxcolliderを有効にし、
	 * 連続クリックを防いでいる
	 * @return 処理のCoroutine
	 */
	private IEnumerator OpenOfferWall()
	{
		SetBoxCollider (false);
		// On the not-ready path the colliders stay off here, and CloseErrorModal turns them back
		// on once the modal closes.
		TapjoyManager.ShowContent(this.placement, () => {// not content ready
			this.Publish<string>("Modal.Open", ButtonModalOpen.Modal.ModalTapjoyError.ToString());//エラーモーダルオープン
		}, () => {// content finish
			SetBoxCollider (true);
		}, () => {// コンテンツ表示時の処理
			SetBoxCollider (true);
		});
		// All the work happens before the first yield, so the coroutine finishes inside the
		// StartCoroutine call.
		yield break;
	}
	/**
	 * CloseErrorModal
	 * エラーモーダル表示時にcolliderをオフにしてボタンの連続クリックを防いでいるので
	 * モーダル表示時に直ぐにボタンの連続クリック防止を解除せず、モーダルが閉じてから
	 * 連続クリック防止を解除したいので0.2秒遅延させてボックスコウライダーを有効にする
	 * @return 処理のCoroutine
	 */
	private IEnumerator CloseErrorModal()
	{
		yield return new WaitForSeconds (0.2f);
		SetBoxCollider (true);
	}

	/**
	 * SetBoxCollider
	 * 連続クリック防止の為のBoxcolliderの制御をする
	 * @param flg 有効にするならtrue、無効にするならfalse
	 */
	private void SetBoxCollider(bool flg){
		if (!this.isDisabledBoxCollider) {
			return;
		}
		// Searches this object and its active children, so a collider on an inactive child keeps
		// its state.
		Component[] boxColliders = GetComponentsInChildren (typeof(BoxCollider));
		if (boxColliders == null) {
			return;
		}
		foreach (BoxCollider bC in boxColliders) {
			bC.enabled = flg;
		}
	}

	/**
	 * OnDestroy
	 * 非表示、シーン遷移した時にオファーウォール表示処理を終了させる
	 */
	void OnDestroy(){
		StopCoroutine ("OpenOfferWall");
		StopCoroutine ("CloseErrorModal");
	}
}
}
