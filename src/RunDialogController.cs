/*
 * Sequences run dialogs with static state that persists across scenes until Clear. Paths come from
 * a stack (last in, first out) before a queue (first in, first out). ShowDialog loads the next
 * prefab under "UI Root" and destroys the caller. When nothing is left, it runs the single
 * registered callback and resets everything, including ending both ad banners.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RunDialogController : MonoBehaviour {
	private static Queue<string> dialogQueue = new Queue<string>();
	private static Stack<string> dialogStack = new Stack<string>();
	private static Action onClosedLastDialog = null;
	private static string currentDialogPath = string.Empty;

	public static void SetOnClosedLastDialog(Action onClosedLastDialog)
	{
		// Only one callback is kept; a later call replaces it, and Clear drops it.
		RunDialogController.onClosedLastDialog = onClosedLastDialog;
	}

	public static void Enqueue (string dialogPath)
	{
		dialogQueue.Enqueue(dialogPath);
	}

	public static void Push(string dialogPath)
	{
		// Example: current "A", Push("B") leaves B on top of A, so ShowDialog shows B and the next
		// ShowDialog reshows A. With no current dialog only the new path is pushed.
		if (!string.IsNullOrEmpty(currentDialogPath))
			dialogStack.Push(currentDialogPath);
		dialogStack.Push(dialogPath);
	}

	public static void ShowDialog (GameObject callObject = null)
	{
		currentDialogPath = GetNextDialogPath();

		if (!string.IsNullOrEmpty(currentDialogPath))
		{
			GameObject dialog = CreateDialog(currentDialogPath);
			dialog.SetActive(true);

			// The caller is destroyed only when another dialog opened; on the empty path it is
			// left in place.
			if (callObject != null) {
				Destroy(callObject);
			}
		}
		else
		{
			if (onClosedLastDialog != null)
				onClosedLastDialog();
			Clear();
		}
	}

	public static void ShowDialogImmediate (string dialogPath, GameObject callObject = null)
	{
		Enqueue(dialogPath);
		ShowDialog(callObject);
	}

	static string GetNextDialogPath()
	{
		if (dialogStack.Count > 0)
			return dialogStack.Pop();

		if (dialogQueue.Count > 0)
			return dialogQueue.Dequeue();

		return string.Empty;
	}

	static GameObject CreateDialog (string dialogPath)
	{
		GameObject dialogRes   = Resources.Load<GameObject>(string.Format("Prefabs/Dialog/{0}", dialogPath));
		GameObject dialogClone = GameObject.Instantiate(dialogRes) as GameObject;
		Vector3    vec         = dialogClone.transform.localPosition;
		// Moves the clone onto the NGUIPanel layer so the NGUI UI renders it.
		Util.ChangeLayersRecursively(dialogClone.transform, "NGUIPanel");
		// Setting parent keeps world position, so the prefab's local position is restored
		// afterwards, and rotation and scale are reset.
		dialogClone.transform.parent = RefCache.Get<GameObject>("UI Root").transform;
		dialogClone.transform.localPosition = vec;
		dialogClone.transform.localRotation = Quaternion.identity;
		dialogClone.transform.localScale = new Vector3(1f, 1f, 1f);
		return dialogClone;
	}

	static void Clear()
	{
		dialogQueue.Clear();
		dialogStack.Clear();
		onClosedLastDialog = null;
		currentDialogPath = string.Empty;

		GoogleMobileAdsController.FinishBanner(GoogleMobileAdsController.AdTypeBanner.GamePause);
		GoogleMobileAdsController.FinishBanner(GoogleMobileAdsController.AdTypeBanner.GameResult);
	}
}
