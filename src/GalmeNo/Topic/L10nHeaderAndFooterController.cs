/*
 * Keeps the header widgets in step with the player's data: a row of bag slot sprites with either
 * an overflow count or a heal countdown, and text labels for medals and coins. Both components
 * turn themselves off when the scene has no object named GameData. Otherwise they redraw in Start
 * and again each time the HeaderMenu.Refresh topic is published. The topic string is also held as
 * a constant in GalmeNo.Topic.HeaderMenu.
 */
using System;
using System.Collections;
using UnityEngine;
using GalmeNo.Topic;
using Kuchen;

public class HeaderMenuBag : MonoBehaviour
{
	/// <summary>
	/// Caps the overflow number, so the text never shows more than (+999).
	/// </summary>
	private int bagOverViewLimit = 999;
    public UnityEngine.UI.Text textAmountBag;
	public Sprite bagEnable;
	public Sprite bagDisable;
	public UnityEngine.UI.Image[] imageBags;
	
	/// <summary>
	/// Seconds until the next heal. SetAmountText copies it from the user data, Update counts it
	/// down each frame, and the HealTimeBag coroutine reads it.
	/// </summary>
	private float nextHealTimeRemain;
	/// <summary>
	/// Set in Start so that OnApplicationPause does not refresh before the component has started.
	/// </summary>
	private bool isInitialized;
	private void Awake()
	{
		if (GameObject.Find("GameData") == null)
		{
			this.enabled = false;
			return;
		}
		this.Subscribe("HeaderMenu.Refresh", ()=>{
			RefreshBag();
		});
	}
	private void Start()
	{
		isInitialized = true;
		RefreshBag();
	}
	private void RefreshBag()
	{
		SetAmountText();
		SetAmountImageBag();
	}
	private void SetAmountText()
	{
		// Stops any running countdown first, so a refresh never leaves two coroutines writing the
		// text.
		StopCoroutine("HealTimeBag");
		
		int bagHp = GameData.userData.GetHP();
		if (bagHp >= imageBags.Length)
		{
			// HP beyond the slot count is shown as overflow. For example, with 5 slots and 7 HP
			// the text reads (+2), and with exactly 5 HP it is empty.
			int over = Mathf.Min(bagHp - imageBags.Length, bagOverViewLimit);
			
			if(over > 0){
				textAmountBag.text = L10n.Format("(+{0})", over);
			}else{
				textAmountBag.text = string.Empty;
			}
			// Disabling the component stops Update from counting down while the bag is full.
			this.enabled = false;
		}
		else{
			nextHealTimeRemain = GameData.userData.nextHealTimeRemain;
			StartCoroutine("HealTimeBag");
			this.enabled = true;
		}
	}

	private void Update(){
		nextHealTimeRemain -= Time.deltaTime;
	}

	private IEnumerator HealTimeBag(){
        while(true){
			if (nextHealTimeRemain > 0)
			{
				// Shows whole minutes and seconds. For example, 125.4 seconds left becomes
				// (02:05).
				textAmountBag.text = string.Format("({0:D2}:{1:D2})", Mathf.FloorToInt(nextHealTimeRemain / 60), Mathf.FloorToInt(nextHealTimeRemain % 60));
			}
			else
			{
                // When the timer runs out, the bag is redrawn from fresh user data, which may
                // start a new countdown.
                RefreshBag();
				break;
			}
            
            yield return new WaitForSeconds(0.2f);
        }
        yield break;
	}
	private void SetAmountImageBag()
	{
        int bagHp = GameData.userData.GetHP();
		for (int i = 0; i < imageBags.Length; i++)
		{
			// Slot i is lit when HP is greater than i, so 3 HP lights slots 0 to 2.
			if (bagHp > i) imageBags[i].sprite = bagEnable;
			else imageBags[i].sprite = bagDisable;
		}
	}
	private void OnApplicationPause(bool pauseStatus){
		if(!isInitialized) return;
		// On resume, HP and the remaining heal time are reloaded from the user data instead of
		// relying on the local countdown.
		if(!pauseStatus){
			RefreshBag();
		}
	}
}

public class HeaderMenuCurrency : MonoBehaviour
{
    public UnityEngine.UI.Text textAmountMedal;
    public UnityEngine.UI.Text textAmountCoin;

	private void Awake()
	{
		if (GameObject.Find("GameData") == null)
		{
			this.enabled = false;
			return;
		}
		this.Subscribe("HeaderMenu.Refresh", ()=>{
			SetAmount();
		});
	}

	private void Start(){
		SetAmount();
	}

	private void SetAmount(){
		textAmountMedal.text = GameData.userData.GetMedal().ToString();
		textAmountCoin.text = GameData.userData.GetCoin().ToString();
	}
}
namespace GalmeNo.Topic {
	public class HeaderMenu
	{
		public const string Refresh = "HeaderMenu.Refresh";
	}
}
