/*
 * Wraps Tapjoy placements behind static calls that lazily create one persistent hidden component,
 * which holds per-placement request state and placement objects. A refresh creates and requests a
 * placement unless that placement is already requesting or loaded, and the Tapjoy success and
 * failure events record the outcome. Showing either uses a loaded placement or reports not-ready
 * and re-requests it. A dismiss resets the state and requests again. The show and dismiss
 * callbacks are one shared pair that every ShowContent call replaces.
 */
using UnityEngine;
using System.Collections.Generic;
using Kuchen;
using TapjoyUnity;

namespace QuaveRio.Tapjoy
{
	public class TapjoyManager : MonoBehaviour
	{
		/// <summary>
		/// Set only by Initialize; the static methods that reach instance state call Initialize
		/// before using it.
		/// </summary>
		private static TapjoyManager manager = null;
		#region connect Listener
		/// <summary>
		/// Nothing in this class sets it except ConnectSuccess, and no request path here reads it.
		/// </summary>
		private static bool isConnectionSuccess = false;
		public static bool IsConnectSuccess(){
			return isConnectionSuccess;
		}
		
		public static void ConnectSuccess(bool flg){
			isConnectionSuccess = flg;
		}
		#endregion
		
		#region SetUserID
		/// <summary>
		/// Passed to the SDK on every RefreshPlacement call, so a changed ID takes effect at the
		/// next refresh rather than when it is set.
		/// </summary>
		private static string snuid = string.Empty;
		public static void SetUserID(string userId)
		{
			snuid = userId;
		}
		#endregion
		
		/// <summary>
		/// A missing key acts like None, and RequestFailed allows a retry; only Requesting and
		/// RequestSucceed block a new request.
		/// </summary>
		private enum RequestState
		{
			None,
			Requesting,
			RequestSucceed,
			RequestFailed
		}
		
		#region Awake OnEnable OnDisable
		private Dictionary<TapjoyPlacement.Placement, RequestState> requestStates;
		private Dictionary<TapjoyPlacement.Placement, TJPlacement> placements;
		/// <summary>
		/// Runs inside AddComponent during Initialize, so both maps exist before any static call
		/// reaches the instance.
		/// </summary>
		void Awake()
		{
			requestStates = new Dictionary<TapjoyPlacement.Placement, RequestState>();
			placements = new Dictionary<TapjoyPlacement.Placement, TJPlacement>();
		}
		
		void OnEnable()
		{
			// These SDK events are static, so the matching removals in OnDisable stop them
			// reaching this component while it is disabled.
			TJPlacement.OnRequestSuccess += HandlePlacementRequestSuccess;
			TJPlacement.OnRequestFailure += HandlePlacementRequestFailure;
			TJPlacement.OnContentShow += HandlePlacementContentShow;
			TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;
		}

		void OnDisable()
		{
			TJPlacement.OnRequestSuccess -= HandlePlacementRequestSuccess;
			TJPlacement.OnRequestFailure -= HandlePlacementRequestFailure;
			TJPlacement.OnContentShow -= HandlePlacementContentShow;
			TJPlacement.OnContentDismiss -= HandlePlacementContentDismiss;
		}
		#endregion
		
		#region RefreshPlacement ：広告リクエスト
		public static void RefreshPlacementAll(){
			// With the single DALREZO_OfferWall value, this makes one refresh call.
			foreach (TapjoyPlacement.Placement appPlacement in System.Enum.GetValues(typeof(TapjoyPlacement.Placement))) {
				RefreshPlacement (appPlacement);
			}
		}
		public static void RefreshPlacement(TapjoyPlacement.Placement appPlacement)
		{
			Initialize();
			TapjoyUnity.Tapjoy.SetUserID(snuid);
			manager.TJPRefreshPlacement(appPlacement);
		}
		
		/// <summary>
		/// Example: the first call records Requesting and creates a placement, and a second call
		/// before the success event returns at once. After RequestFailed, a call creates a fresh
		/// placement and requests again.
		/// </summary>
		private void TJPRefreshPlacement(TapjoyPlacement.Placement appPlacement)
		{
			// リクエスト中か、すでに広告取得済みの場合は、リクエストを行わない。
			if (requestStates.ContainsKey(appPlacement)) {
				if (requestStates [appPlacement] == RequestState.Requesting) {
					return;//リクエスト中
				}
				if (requestStates [appPlacement] == RequestState.RequestSucceed) {
					return;//すでに取得ずみ
				}
			}
			
			//リクエスト開始
			requestStates [appPlacement] = RequestState.Requesting;
			// Replaces any earlier placement object for this key, and the name given here is what
			// ConvertTJPlacement2AppPlacement later parses back.
			placements [appPlacement] = TJPlacement.CreatePlacement (appPlacement.ToString ());
			placements [appPlacement].RequestContent ();
		}
		#endregion
		
		#region IsContentReady ：広告が用意できているか
		public static bool IsContentReady(TapjoyPlacement.Placement appPlacement)
		{
			Initialize();
			return manager.TJPIsContentReady(appPlacement);
		}
		
		/// <summary>
		/// Returns false when no placement was ever created; otherwise the SDK's own readiness
		/// decides, regardless of requestStates.
		/// </summary>
		private bool TJPIsContentReady(TapjoyPlacement.Placement appPlacement)
		{
			if (placements.ContainsKey(appPlacement))
			{
				return placements[appPlacement].IsContentReady();

			}
			return false;
		}
		#endregion
		
		#region ShowContent ：広告を表示する
		/// <summary>
		/// One pair shared by all placements: the latest ShowContent call's callbacks fire for
		/// whichever placement shows or is dismissed next.
		/// </summary>
		private System.Action contentDismiss = null;
		private System.Action contentShow = null;
		
		public static void ShowContent(TapjoyPlacement.Placement appPlacement, System.Action notContentReadey = null, System.Action contentFinished = null){
			ShowContent (appPlacement, notContentReadey, contentFinished, null);
		}
		
		public static void ShowContent(TapjoyPlacement.Placement appPlacement, System.Action notContentReadey = null, System.Action contentFinished = null, System.Action contentShow = null)
		{
			Initialize();
			manager.TJPShowContent(appPlacement, notContentReadey, contentFinished, contentShow);
		}
		
		/// <summary>
		/// The callbacks are stored before the readiness check, so even on the not-ready path they
		/// replace the previous pair. The refresh afterwards does nothing if the placement is
		/// already Requesting or RequestSucceed.
		/// </summary>
		private void TJPShowContent(TapjoyPlacement.Placement appPlacement, System.Action notContentReadey, System.Action contentFinished, System.Action contentShow)
		{
			contentDismiss = contentFinished;
			this.contentShow = contentShow;
			if (TJPIsContentReady(appPlacement))
			{
				placements[appPlacement].ShowContent();
			}
			else
			{
				if (notContentReadey != null) notContentReadey();
				TJPRefreshPlacement(appPlacement);
			}
		}
		#endregion
		
		#region HandlePlacement
		private TapjoyPlacement.Placement ConvertTJPlacement2AppPlacement(TJPlacement placement)
		{
			// Enum.Parse throws ArgumentException for a name that is not a member of the enum.
			return (TapjoyPlacement.Placement)System.Enum.Parse(typeof(TapjoyPlacement.Placement), placement.GetName());
		}
		
		private void UpdateRequestState(TJPlacement placement, RequestState requestState)
		{
			// Adds the key if it is absent.
			requestStates[ConvertTJPlacement2AppPlacement(placement)] = requestState;
		}
		
		public void HandlePlacementRequestSuccess(TJPlacement placement)
		{
			UpdateRequestState(placement, RequestState.RequestSucceed);
		}

		public void HandlePlacementRequestFailure(TJPlacement placement, string error)
		{
			UpdateRequestState(placement, RequestState.RequestFailed);
		}

		public void HandlePlacementContentShow(TJPlacement placement)
		{
			if (contentShow != null) contentShow();
		}

		/// <summary>
		/// The state is reset to None before refreshing, otherwise a RequestSucceed state would
		/// make TJPRefreshPlacement return early; the new request starts before the caller's
		/// dismiss callback runs.
		/// </summary>
		public void HandlePlacementContentDismiss(TJPlacement placement)
		{
			UpdateRequestState(placement, RequestState.None);
			TJPRefreshPlacement(ConvertTJPlacement2AppPlacement(placement));
			if (contentDismiss != null) contentDismiss();
		}
		
		#endregion

		public static void Initialize()
		{
			// Unity's overloaded null check also treats a destroyed manager as null, so it gets
			// recreated.
			if (manager == null)
			{
				GameObject go = new GameObject("TapjoyManager__");
				DontDestroyOnLoad(go);
				manager = go.AddComponent<TapjoyManager>();
			}
		}


		public static TapjoyPlacement.Placement PlacementManu()
		{
			// Returns the only value the enum defines.
			return TapjoyPlacement.Placement.DALREZO_OfferWall;
		}
    }
}
