/*
 * Shows the rank-up modal. Awake fills the medal amount, rank bonus and new rank from RefCache and
 * plays a random rank-up voice. When the level's alpha tween finishes, a flash starts spinning and
 * keeps spinning until the object is gone. The share buttons post a rank-up message via LINE,
 * Twitter or Facebook, and the first button passes this object to RunDialogController.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Rank up controller.
/// </summary>
public class RankUpController : MonoBehaviour
{
	public const string RankUpModalName = "rankUpModalName";
	private const float RotateDuration = 6f;
	private const float DegreePerSec = 60f;

	private void Awake()
	{
		InitializeMedal();
		InitializeRank();
		gameObject.name = RankUpModalName;
		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.RankUp);
		StartCoroutine("ResourcesUnloadUnusedAssets");
	}

	private void Start()
	{
		// The flash spin starts only when this fade on the level child finishes.
		TweenAlpha tweenAlpha = transform.Find ("level").GetComponent<TweenAlpha>();
		
		// コルーチン起動
		tweenAlpha.SetOnFinished (new EventDelegate.Callback(Rotation360));
		
	}

	/// <summary>
	/// On click close.
	/// </summary>
	public void OnClickButton1()
	{
		RunDialogController.ShowDialog(gameObject);
	}

	// LINE

	public void OnClickButton2()
	{
		SnsPlugin.LineStart (SNSMessage.GetRankUpSNSMessage (SNSMessage.SNSType.Line));
	}

	// twitter

	public void OnClickButton3()
	{
		SnsPlugin.TwitterStart(SNSMessage.GetRankUpSNSMessage(SNSMessage.SNSType.Twitter));
	}

	// Facebook	

	public void OnClickButton4()
	{
		SnsPlugin.FacebookStart (SNSMessage.GetRankUpSNSMessage (SNSMessage.SNSType.Facebook));
	}

	private void  InitializeMedal()
	{
		var medalAmount = transform.Find("Reward/list1/medalAmount").GetComponent<SpriteNumber>();
		medalAmount.number = RefCache.Get<object>("runRankUpMedalAmount").ToInt();
	}

	private void InitializeRank()
	{
		var rankBonus = transform.Find("Reward/list3/rankBonus").GetComponent<SpriteNumber>();
		rankBonus.number = RefCache.Get<object>("runRankUpRankBonusRate").ToInt();

		var levelNum = transform.Find("level/levelNum").GetComponent<SpriteNumber>();
		var rank = RefCache.Get<object>("runRankUpRank").ToInt();
		levelNum.number = rank;
		// Shifts the number by digit count: one digit goes to x -20, two digits to x 2, and 100
		// and above keep the prefab position.
		if(rank < 10)
		{
			levelNum.transform.localPosition = new Vector3(-20f,0f, 0f);
		}
		else if(rank < 100)
		{
			levelNum.transform.localPosition = new Vector3(2f,0f, 0f);
		}
	}

	private void Rotation360()
	{
		// Stopping first ensures that only one spin runs if the tween finishes again.
		StopCoroutine("Rotation360Impl");
		var flash = transform.Find("level/flash");
		flash.gameObject.SetActive(true);
		StartCoroutine("Rotation360Impl", flash);
	}


	private IEnumerator Rotation360Impl(Transform flash)
	{
		while(true)
		{
			// The angle comes from real time since startup, not from when the spin began, so it
			// ignores timeScale. At 60 degrees per second the flash turns once every 6 seconds; at
			// 10.5 seconds the angle is 630, which is the same as 270.
			var degree = DegreePerSec * Time.realtimeSinceStartup;
			flash.localRotation = Quaternion.Euler(0f, 0f, degree);
			yield return null;
		}
	}

	/// <summary>
	/// 一部のActiveとなっているUIにて、balanceセットがPrefabからアサインされていない為
	/// 次段階のUIの利用時にPrefabの名前がローディングされる問題がある為８フレのみUnload対象から外して行う
	/// </summary>
	/// <returns>The unload unused assets.</returns>
	private IEnumerator ResourcesUnloadUnusedAssets()
	{
		for(var i = 0; i < 8; i++)
		{
			yield return null;
		}
		if(AssetSweeper.isRunning)
		{
			yield break;
		}
		AssetSweeper.UnloadUnusedAssets();
	}
}
