/*
 * Keeps one hidden GameObject with a CoinAddition component that tracks a time-limited coin bonus.
 * GetInstance creates it on the first call, and Awake gives it an inactive CoinAdditionController.
 * While the bonus is active, Update polls CheckStatus. CheckStatus resets an expired bonus, and
 * when the bonus is inactive it starts a coroutine that rebuilds the controller from
 * GameData.userData.additionalStore, but only if the stored "isCoinAddition" flag is true. The
 * coroutine then writes the flag back. isRequest stops a second coroutine from starting while one
 * is running.
 */
using UnityEngine;
using System.Collections;

public class CoinAddition : MonoBehaviour
{
	private static GameObject self__;
	private static CoinAddition coinAddition__;
	static string bindObjectName = "CoinAdditionController__";
	public CoinAdditionController coinAddition { get; private set; }

	public GameObject parent;

	public bool isRequest { get; private set; }

	/// <summary>
	/// The parent is stored only when the instance is first created. Later calls return the
	/// existing instance and ignore the argument.
	/// </summary>
	public static CoinAddition GetInstance(GameObject parent)
	{
		if(coinAddition__ == null)
		{
			self__ = new GameObject(bindObjectName);
			self__.AddComponent<CoinAddition>();

			coinAddition__ = self__.GetComponent<CoinAddition>();
			coinAddition__.parent = parent;
		}

		return coinAddition__;
	}

	private static void UnInitialize()
	{
		if(self__) GameObject.Destroy(self__);

		self__ = null;
		coinAddition__ = null;
	}

	public static void RefreshStatus()
	{
		if(coinAddition__ == null)
		{
			return;
		}

		// Clearing the flag first means the coroutine started by CheckStatus reads false and
		// leaves the controller inactive.
		GameData.userData.additionalStore["isCoinAddition"] = false;
		coinAddition__.coinAddition.Initialize();
		coinAddition__.CheckStatus();
	}

	public static bool IsActive()
	{
		if(coinAddition__ == null)
		{
			return false;
		}

		return coinAddition__.coinAddition.isActive;
	}

	public static CoinAdditionController GetCoinAdditionController()
	{
		// With no instance, this returns a fresh controller on which Initialize was never called,
		// rather than null.
		return (coinAddition__ == null)
			? new CoinAdditionController()
			: coinAddition__.coinAddition;
	}

	public static void Destroy()
	{
		UnInitialize();
	}

	void Awake()
	{
		coinAddition = new CoinAdditionController();
		coinAddition.Initialize();
	}

	void Start()
	{
		// Update runs only while enabled, so this turns polling off unless a bonus is already
		// active.
		enabled = coinAddition.isActive;
	}

	void Update()
	{
		if(coinAddition.isActive)
		{
			CheckStatus();
		}
	}

	public void CheckStatus()
	{
		if(isRequest)
		{
			return;
		}

		// An expired bonus is reset and its flag cleared, so the check below then starts a new
		// request.
		if(coinAddition.isActive && coinAddition.limitTime < Util.CurrentTime())
		{
			coinAddition.Initialize();
			GameData.userData.additionalStore["isCoinAddition"] = false;
		}

		if(!coinAddition.isActive)
		{
			StartCoroutine("RequestCoinAddition");
		}
	}

	IEnumerator RequestCoinAddition()
	{
		isRequest = true;
		// Disabling stops Update from calling CheckStatus every frame while the request waits.
		enabled = false;

		yield return new WaitForSeconds(0.25f);

		var response = (object)null;
		// The stored value is parsed through its string form, so a stored true becomes "True",
		// which parses as true.
		if(GameData.userData.additionalStore.ContainsKey("isCoinAddition")
			&& bool.Parse(GameData.userData.additionalStore["isCoinAddition"].ToString()))
		{
			// The keys match those read by CoinAdditionController.Initialize.
			response = new System.Collections.Generic.Dictionary<string, object> {
				{ "id", GameData.userData.additionalStore["CoinAdditionId"] },
				{ "limit_time", GameData.userData.additionalStore["CoinAdditionLimit"] },
				{ "addition_amount", GameData.userData.additionalStore["CoinAdditionAmount"] }
			};
		}

		coinAddition.Initialize(response as System.Collections.Generic.Dictionary<string, object>);
		GameData.userData.additionalStore["isCoinAddition"] = coinAddition.isActive;

		// Polling resumes only if the rebuilt bonus is active.
		enabled = coinAddition.isActive;
		isRequest = false;
	}
}

/// <summary>
/// Holds one bonus: its id, its expiry time and the per-coin addition amounts.
/// </summary>
public class CoinAdditionController
{
	public bool isActive { get; private set; }
	public int id { get; private set; }
	public int limitTime { get; private set; }
	public System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> amountList { get; private set; }

	public void Initialize()
	{
		Initialize(null);
	}

	/// <summary>
	/// A null response resets every field, leaving amountList as an empty list. Otherwise the id,
	/// limit_time and addition_amount entries are read.
	/// </summary>
	public void Initialize(System.Collections.Generic.Dictionary<string, object> response)
	{
		if(response == null)
		{
			this.isActive = false;
			this.id = 0;
			this.limitTime = 0;
			this.amountList = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>();
		}
		else
		{
			this.isActive = true;
			this.id = response["id"].ToInt();
			this.limitTime = response["limit_time"].ToInt();
			this.amountList = Util.ConvertListObjectToDictionary(response["addition_amount"] as System.Collections.Generic.List<object>);
		}
	}

	/// <summary>
	/// Returns the amount of the first entry whose payment_coin_id matches. For example, with an
	/// entry {payment_coin_id 3, amount 50}, coinId 3 gives 50 and coinId 4 gives 0.
	/// </summary>
	public int AdditionAmount(int coinId)
	{
		var result = amountList.Find(d => d["payment_coin_id"].ToInt() == coinId);
		return (result != null) ? result["amount"].ToInt() : 0;
	}

	/// <summary>
	/// Unlike the isActive property, this also returns false once Util.LastTime reports no time
	/// left before limitTime.
	/// </summary>
	public bool IsActive()
	{
		if(!isActive) return false;
		if(Util.LastTime(limitTime) <= 0) return false;
		return true;
	}
}
