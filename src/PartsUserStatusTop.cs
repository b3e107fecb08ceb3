/*
 * Groups the level, bag and money widgets into one status bar. Initialize finds the three children
 * once and hands its own parent object and modal gate to the bag and money parts. Those two fields
 * must therefore be set on this component before any public method first runs. Each public method
 * initializes first and then forwards to a child. RefreshUserStatus reaches the bar on the
 * PanelTop object from anywhere.
 */
using UnityEngine;

public class PartsUserStatusTop : MonoBehaviour
{
	public GameObject parentObj = null;
	public IsModalOpen isModalOpen = null;

	private bool			isInitialize	= false;
	private PartsUserLevel	userLevel		= null;
	private PartsUserBag	userBag			= null;
	private PartsUserMoney	userMoney		= null;

	private void Initialize ()
	{
		if (isInitialize) {
			return;
		}

		userLevel = transform.FindChild ("StatusLevel").GetComponent <PartsUserLevel>();
		userBag = transform.FindChild ("StatusBag").GetComponent <PartsUserBag>();
		// Copied once, so later changes to parentObj or isModalOpen here do not reach the
		// children.
		userBag.parentObj = parentObj;
		userBag.isModalOpen = isModalOpen;
		userMoney = transform.FindChild ("StatusGold").GetComponent <PartsUserMoney>();
		userMoney.parentObj = parentObj;
		userMoney.isModalOpen = isModalOpen;

		isInitialize = true;
	}

	/// <summary>
	/// ステータスを全更新
	/// </summary>
	public void RefreshAll ()
	{
		Initialize ();

		RefreshLevel ();
		RefreshBag ();
		RefreshMoney ();
	}

	/// <summary>
	/// レベルを更新
	/// </summary>
	public void RefreshLevel ()
	{
		Initialize ();

		userLevel.Refresh ();
	}

	/// <summary>
	/// バッグを更新
	/// </summary>
	public void RefreshBag ()
	{
		Initialize ();

		userBag.Refresh ();
	}

	/// <summary>
	/// マネーを更新
	/// </summary>
	public void RefreshMoney ()
	{
		Initialize ();

		userMoney.Refresh ();
	}

	/// <summary>
	/// ゴールド画面を開く
	/// </summary>
	public void OnClickGoldShop ()
	{
		Initialize ();

		userMoney.OnClickGoldShop (this.gameObject);
	}

	/// <summary>
	/// バック画面を開く
	/// </summary>
	public void OnClickBag ()
	{
		Initialize ();

		userBag.OnClickBag (this.gameObject);
	}

	/// <summary>
	/// ステータス全体を更新
	/// </summary>
	public static void RefreshUserStatus ()
	{
		// Does nothing when there is no PanelTop object or no status bar component on it, so it
		// can be called from scenes without the bar.
		GameObject tmp = GameObject.Find ("PanelTop");

		if (tmp == null) {
			return;
		}

		PartsUserStatusTop partsUserStatusTop = tmp.GetComponent <PartsUserStatusTop> ();

		if (partsUserStatusTop == null) {
			return;
		}

		partsUserStatusTop.RefreshAll ();
	}
}
