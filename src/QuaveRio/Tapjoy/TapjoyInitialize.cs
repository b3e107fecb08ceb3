/*
 * On start, loads the Tapjoy scene additively and subscribes to Tapjoy's connect events. On
 * success it initializes TapjoyManager, reports success and refreshes all placements; on failure
 * it reports false.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TapjoyUnity;

namespace QuaveRio.Tapjoy
{
	public class TapjoyInitialize : MonoBehaviour
	{
		void Start() {
			SceneManager.LoadScene ("Tapjoy", LoadSceneMode.Additive);
			TapjoyUnity.Tapjoy.OnConnectSuccess += HandleOnConnectSuccess;
			TapjoyUnity.Tapjoy.OnConnectFailure += HandleOnConnectFailure;
		}

		private void HandleOnConnectSuccess ()
		{
			TapjoyManager.Initialize ();
			TapjoyManager.ConnectSuccess (true);
			TapjoyManager.RefreshPlacementAll ();
		}

		private void HandleOnConnectFailure ()
		{
			TapjoyManager.ConnectSuccess (false);
		}
	}
}
