/*
 * Opens every dialog and tracks its NGUI panel depth through shared static counters. Open wraps
 * each loaded dialog prefab in a PanelDialog parent made by MakeParent, which hands out the next
 * depth and raises the alive count. DepthDownAtClose is called when a dialog closes: it returns
 * the depth and recounts the live dialogs, and RefreshDepth resets everything once none remain.
 * Some paths are redirected to a localized prefab, and Gacha can be loaded as a whole scene
 * instead of a dialog.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class DialogController : MonoBehaviour
{
	/// <summary>
	/// The next panel depth to hand out. It starts at 10 and rises by one with each opened dialog.
	/// </summary>
	private static int _dialogDepth = 10;
	/// <summary>
	/// The depth given to the most recently opened dialog. Only a dialog closing at this depth
	/// lowers _dialogDepth.
	/// </summary>
	private static int _dialogDepthMax = 0;
	/// <summary>
	/// The number of open dialogs. isOpened and AliveDialogCount read this counter and do not
	/// inspect the scene.
	/// </summary>
	private static int _dialogDepthAlive = 0;
	private static Dictionary<string, string> L10nPrefabs = new Dictionary<string, string>() {
		{ "Gacha/Gacha", "Gacha/LocalizeGacha" }
	};
	private static Dictionary<string, string> ModalExchangeToScene = new Dictionary<string, string>() {
		{ "Gacha/Gacha", "Gacha" }
	};


	/// <summary>
	/// depthを整理します
	/// </summary>
	public static void RefreshDepth ()
	{
		_dialogDepth = 10;
		_dialogDepthMax = 0;
		_dialogDepthAlive = 0;
	}

	/// <summary>
	/// ダイアログが開かれていない場合depthを初期化
	/// </summary>
	public static void CheckOpenDialog ()
	{
		DialogBase[] dialogList = GameObject.Find("UI Root").GetComponentsInChildren<DialogBase>();
		if (dialogList.Length == 0) {
			RefreshDepth();
		}
	}

	/// <summary>
	/// ダイアログを呼び出す
	/// </summary>
	/// <returns>The open.</returns>
	/// <param name="parentObject">Parent object.</param>
	/// <param name="partsPrefabPath">Parts prefab path.</param>
	public static GameObject Open (GameObject parentObject, string partsPrefabPath, bool isOpenAnimation = false)
	{
		GameObject wrapObj = null;
		// When no DialogBase is under "UI Root", the counters are reset first, so a fresh stack
		// starts again at depth 10.
		CheckOpenDialog();
		try {
			// モーダルを開くのではなく、画面に切り替える
			if (IsModalExchangeToScene(partsPrefabPath)) {
				SceneLoader.LoadLevel(ModalExchangeToScene[partsPrefabPath], false);
				return null;
			}

			// MakeParent already advances the depth counters here, before the prefab is known to
			// exist.
			wrapObj = MakeParent(parentObject);

			// オプションの演出OFFの場合
			if (GameData.otherEffectSetting == 0) {
				wrapObj.GetComponent<DialogInController>().enabled = false;
			} else if (!isOpenAnimation) {
				wrapObj.GetComponent<DialogInController>().enabled = false;
			}

			partsPrefabPath = FindL10nPrefab(partsPrefabPath);

			// プレハブ呼出・生成
			UnityEngine.Object partsPrefab = Resources.Load(string.Format("Prefabs/Dialog/{0}", partsPrefabPath));

			if (partsPrefab == null) {
				// Any failure, including a missing prefab, lands in the catch block. The wrapper
				// is destroyed there and null is returned, so callers receive null both on failure
				// and for scene redirects.
				throw new System.Exception();
			}

			GameObject partsObj = Instantiate (partsPrefab) as GameObject;
			// Callers find the dialog content by this fixed name, using
			// FindChild(DialogBase.childName) on the returned wrapper.
			partsObj.name = DialogBase.childName;

			//プレハブの子オブジェクトに設定
			partsObj.transform.parent = wrapObj.transform;
			
			// 親要素のTransform一時待避
			Vector3 pos = wrapObj.transform.localPosition;
			// Unity's Transform.parent setter keeps the world transform, so it changes the local
			// values. The values saved here are written back after the parent is reassigned.
			Quaternion rot = wrapObj.transform.localRotation;
			Vector3 scale = wrapObj.transform.localScale;
			
			// 子要素を外側に切り出し
			wrapObj.transform.parent = parentObject.transform;
			
			// 親要素にTransform再配置
			wrapObj.transform.localPosition = pos;
			wrapObj.transform.localRotation = rot;
			wrapObj.transform.localScale = scale;
			
			return wrapObj;
			
		} catch {
			if (wrapObj != null) {
				GameObject.Destroy(wrapObj);
			}
			return null;
		}
	}

	/// <summary>
	/// ダイアログの親子構造を生成
	/// </summary>
	/// <returns>The parent.</returns>
	public static GameObject MakeParent(GameObject parentObject)
	{
		// The wrapper is created at the parent's local position and rotation, given as world
		// values. Open later corrects these once the parent is set.
		GameObject wrapObj = Instantiate(Resources.Load("Prefabs/Dialog/PanelDialog"), parentObject.transform.localPosition, parentObject.transform.localRotation) as GameObject;
		
		//パネル深度を設定
		_dialogDepthMax = _dialogDepth++;
		wrapObj.GetComponent<UIPanel>().depth = _dialogDepthMax;

		_dialogDepthAlive++;
		
		//背面パネルを画面いっぱいに設定
		Vector3 scale = new Vector3(Screen.width, Screen.height, 1.0f);
		GameObject dialogBG = wrapObj.transform.FindChild("DialogBG").gameObject;
		dialogBG.transform.localScale = scale;
		// The background and its collider are both sized to the full screen in pixels. For
		// example, on a 1280x720 screen both become 1280x720x1.
		dialogBG.GetComponent<BoxCollider>().size = scale;

		return wrapObj;
	}

	/// <summary>
	/// ダイアログ深度を戻す(閉じる時に呼び出す)
	/// </summary>
	/// <param name="depth">Depth.</param>
	public static void DepthDownAtClose(int depth, int childLength = 0)
	{
		// Only closing the topmost dialog gives its depth back. If a lower dialog closes,
		// _dialogDepth stays where it is.
		if (_dialogDepthMax == depth) {
			_dialogDepth--;
		}

		SetDialogDepthAlive();
		// The count is rebuilt from the scene before subtracting. For example, 3 DialogBase found
		// with childLength 1 gives 3 - 2 = 1. A result below 1 resets all counters.
		_dialogDepthAlive -= 1 + childLength;

		if (_dialogDepthAlive < 1) {
			RefreshDepth();
		}
	}

	private static void SetDialogDepthAlive()
	{
		DialogBase[] dialogList = GameObject.Find("UI Root").GetComponentsInChildren<DialogBase>();
		_dialogDepthAlive = dialogList.Length;
	}

	/// <summary>
	/// 開かれているかどうか
	/// </summary>
	/// <returns><c>true</c> if this instance is opened; otherwise, <c>false</c>.</returns>
	public static bool isOpened()
	{
		return _dialogDepthAlive > 0;
	}

	/// <summary>
	/// 表示されてるダイアログの数
	/// </summary>
	/// <returns>The dialog count.</returns>
	public static int AliveDialogCount()
	{
		return _dialogDepthAlive;
	}

	/// <summary>
	/// L10n用プレハブを探す
	/// </summary>
	private static string FindL10nPrefab(string prefabName)
	{
		if (L10nPrefabs.ContainsKey(prefabName)) {
			return L10nPrefabs[prefabName];
		}
		return prefabName;
	}

	/// <summary>
	/// モーダル画面ではなくシーンとしてロードするか
	/// </summary>
	private static bool IsModalExchangeToScene(string modalPath)
	{
		// ガシャのみ条件付きとする
		if (modalPath == "Gacha/Gacha") {
			if (!GameData.isSceneGacha) {
				return false;
			}
		}
		return ModalExchangeToScene.ContainsKey(modalPath);
	}
}
