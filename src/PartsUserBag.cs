/*
 * Shows the player's HP as a row of bag sprites plus a label holding either the overflow above max
 * or a countdown to the next heal. Refresh snapshots HP and the heal timer from the user data and
 * arms Update. Each frame then repaints sprites when HP changed and counts the timer down, calling
 * Refresh again when it runs out. Once HP is at or above max, drawing stops until the next
 * Refresh. Resuming from pause also refreshes.
 */
using UnityEngine;
using System.Collections.Generic;

public class PartsUserBag : MonoBehaviour
{
	public GameObject parentObj = null;
	public IsModalOpen isModalOpen = null;

	private bool				isInitialize		= false;
	private bool 				isRefresh			= false;
	private bool				isHpMax				= false;
	/// <summary>
	/// Starts at -1 so the first draw differs from any non-negative HP and repaints every sprite.
	/// </summary>
	private int					userHpBefore		= -1;
	private int					userHp				= 0;
	private int					userHpOver			= 0;
	private int					userMaxHp			= 0;

	private int					userHpDispLimit		= 999;

	private float				nextHealTimeRemain	= 0f;

	private UILabel 			labelBag			= null;
	private Dictionary<int, UISprite>	dictBagSprite	= new Dictionary<int, UISprite>();

	private void Initialize ()
	{
		if (isInitialize) {
			return;
		}

		labelBag = transform.FindChild ("LabelBag").GetComponent <UILabel> ();

		userHpBefore = -1;

		userMaxHp = GameData.userData.maxHp;

		// Sprites are looked up by 1-based index up to the max HP read here. Initialize runs once,
		// so the sprite set is fixed from then on.
		for (int i = 1; i <= userMaxHp; i++) {
			dictBagSprite [i] = transform.FindChild ("Sprite" + i).GetComponent <UISprite> ();
		}

		GameObject buttonBag = transform.FindChild ("ButtonPay").gameObject;
		UIEventListener.Get (buttonBag).onClick = OnClickBag;

		isInitialize = true;
	}

	public void Refresh (bool setIsHpMax = false)
	{
		isRefresh = false;

		Initialize ();

		userHp 				= GameData.userData.GetHP ();
		// Overflow above max, e.g. HP 7 with max 5 gives 2, capped at 999. Below max it is
		// negative and the label shows the timer instead.
		userHpOver 			= Mathf.Min (userHp - userMaxHp, userHpDispLimit);

		nextHealTimeRemain	= GameData.userData.nextHealTimeRemain;

		// Passing true skips drawing entirely until a later Refresh with false.
		isHpMax				= setIsHpMax;

		isRefresh = true;
	}

	void Update ()
	{
		if (!isRefresh) {
			return;
		}

		DispHPState ();
	}

	/// <summary>
	/// HPゲージ等を表示
	/// </summary>
	private void DispHPState ()
	{
		if (isHpMax) {
			return;
		}

		nextHealTimeRemain -= Time.deltaTime;

		if (userHp != userHpBefore) {
			for (int i = 1; i <= userMaxHp; i++) {

				string hpBag = "bag_disable";

				if (i <= userHp) {
					hpBag = "bag_enable";
				}

				if (dictBagSprite.ContainsKey (i)) {
					dictBagSprite [i].spriteName = hpBag;
				}
			}
		}

		if (userHp >= userMaxHp) {
			if (userHpOver > 0) {
				labelBag.text = L10n.Format("(+{0})", userHpOver);
			} else {
				labelBag.text = string.Empty;
			}

			userHpBefore = userHp;

			// Freezes drawing at full HP, so the label keeps the overflow text.
			isHpMax = true;

		} else {

			userHpBefore = userHp;

			if (nextHealTimeRemain > 0) {
				// Remaining seconds as mm:ss, e.g. 125.4 gives (02:05).
				labelBag.text = string.Format ("({0:D2}:{1:D2})", Mathf.FloorToInt (nextHealTimeRemain / 60), Mathf.FloorToInt (nextHealTimeRemain % 60));
			} else {
				// When the timer runs out, HP and the timer are re-read from the user data and
				// drawing resumes.
				Refresh (false);
			}
		}
	}

	private void OnApplicationPause (bool pauseStatus)
	{
		if (!isInitialize) {
			return;
		}

		if (!pauseStatus) {
			Refresh (false);
		}
	}

	/// <summary>
	/// バッグボタンを押した
	/// </summary>
	public void OnClickBag (GameObject go)
	{
		// If a gate delegate is set and it returns false, the click is ignored.
		if (isModalOpen != null && !isModalOpen ()) {
			return;
		}

		AudioUtil.RandomPlayVoice (AudioUtil.Words.Bag);
		DialogController.Open (parentObj, "Bag/BagShop");
	}
}
