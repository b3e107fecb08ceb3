/*
 * Picks the battle area, loads that area's stage sprites, and then applies them to the scene over
 * several frames. The server draws an area from the enabled flags and sends it in a packet; the
 * other overload takes an area number given directly. Either way, loading starts at once. Area 1
 * loads from Resources. Other areas load from an asset bundle and fall back to the area 1 sprites
 * on failure; both paths set finishedDownload. ChangeBG is polled every frame: it drives a
 * coroutine that waits for finishedDownload and then assigns the sprites.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;


public class BattleAreaSettings : MonoBehaviour
{
	/// <summary>
	/// The loaded sprites for one area; only one set is held at a time.
	/// </summary>
	[Serializable]
	public class AreaSprites
	{
		public Sprite baseBG;
		public Sprite frontBG;
		public Sprite[] groundSprite;
		public Sprite frontBG_mask;
	}
	
	AreaSprites area = new AreaSprites();
	
	private IEnumerator coroutine;
	private bool finishedDownload;
	/// <summary>
	/// The area whose sprites were actually loaded; it differs from areaNo after a fallback.
	/// </summary>
	private int spriteAreaNo;
	
	public int areaNo { get; private set; }

	/// <summary>
	/// Only the server chooses; on other peers this returns without setting anything.
	/// </summary>
	public void SetAreaNo()
	{
		SessionController session = RefCache.Get<SessionController>("SessionController");
		
		if( !session.isServer ) return;

		BattleParameter settings = BattleParameter.instance;
		int count = settings.areaEnabledFlags.Count(f => f);

		if (count == 0)
		{
			areaNo = 1;
		}
		else
		{
			// seed is the position among enabled areas; each enabled flag from index 1 upward uses
			// up one step. With flags [false, true, false, true, true] the count is 3, and seed 1
			// skips area 1 and lands on area 3.
			int seed = UnityEngine.Random.Range(0, count);
			for (int i = 1; i < settings.areaEnabledFlags.Length; ++i)
			{
				if (!settings.areaEnabledFlags[i]) continue;
				if (seed == 0)
				{
					areaNo = i;
					break;
				}
				--seed;
			}
		}

		session.SendPacket(new AreaInfoPacket(areaNo));
		StartDownloadStageSprites();
	}

	public void SetAreaNo(int areaNo)
	{
		this.areaNo = areaNo;
		StartDownloadStageSprites();
	}

	/// <summary>
	/// Clearing finishedDownload first keeps ChangeSpriteBG waiting until this load ends.
	/// </summary>
	private void StartDownloadStageSprites()
	{
		finishedDownload = false;
		spriteAreaNo = areaNo;

		//AssetBundle未対応
		if (areaNo == 1)
		{
			LoadDefaultStageSprites();
			finishedDownload = true;
		}
		else
		{
			DownloadStageSprite();
		}
	}

	private void LoadDefaultStageSprites()
	{
		// Setting this to 1 makes ChangeSpriteBG look for stg01 ground sprite names, even when
		// these are loaded as a fallback.
		spriteAreaNo = 1;
		area.baseBG = Resources.Load<Sprite>("Sprites/Stage/l_stg01_01");
		area.frontBG = Resources.Load<Sprite>("Sprites/Stage/l_stg01_02");
		area.groundSprite = Resources.LoadAll<Sprite>("Sprites/Stage/Ground1Atlas");
		area.frontBG_mask = Resources.Load<Sprite>("Sprites/Stage/l_stg01_02_mask");
	}

	private void DownloadStageSprite()
	{
		UnityAction<AssetBundle, bool> onLoad = (bundle, fromCache) =>
		{
			// Asset names use a two-digit area number, but the atlas name does not: area 3 gives
			// "l_stg03_01" and "Ground3Atlas".
			string paddedNo = areaNo.ToString("D2");
			area.baseBG = bundle.LoadAsset<Sprite>(String.Format("l_stg{0}_01", paddedNo));
			area.frontBG = bundle.LoadAsset<Sprite>(String.Format("l_stg{0}_02", paddedNo));
			area.frontBG_mask = bundle.LoadAsset<Sprite>(String.Format("l_stg{0}_02_mask", paddedNo));
			area.groundSprite = bundle.LoadAssetWithSubAssets<Sprite>(String.Format("Ground{0}Atlas", areaNo));
			ArrayExtensions.Sort(area.groundSprite, (Sprite lhs, Sprite rhs) =>
			{
			    return lhs.name.CompareTo(rhs.name);
			});

			// Unloading with false frees the bundle but keeps the sprites already taken from it.
			bundle.Unload(false);
			finishedDownload = true;
		};

        UnityAction<string> onFailed = (errorMessage) =>
        {
			LoadDefaultStageSprites();
			finishedDownload = true;
        };


        // The version key pads the same way, so area 3 asks for "stg03".
        AssetBundleVersion version = GameData.masterData.GetAssetBundleVersion(String.Format("stg{0:D2}", areaNo));
		Util.AssetBundleLoadAsync(version, onLoad, onFailed);
	}
	
	/// <summary>
	/// The first call only creates the coroutine and returns false. Later calls advance it one step
	/// and return true once it has finished.
	/// </summary>
	public bool ChangeBG()
	{
		if (coroutine == null)
		{
			coroutine = this.ChangeSpriteBG();
			return false;
		}
		return !this.coroutine.MoveNext();
	}
	
	private IEnumerator ChangeSpriteBG()
	{
        while (!finishedDownload) yield return null;
		string paddedNo = this.spriteAreaNo.ToString("D2");

		// 地面のスプライト
		BattleParameter settings = BattleParameter.instance;
		// Fills the five ground slots from names built as "f_stg03_01" to "f_stg03_05" for area 3,
		// one slot per frame.
		for (int i = 0; i < 5; ++i)
		{
			settings.groundSprites[i] = ArrayExtensions.Find(area.groundSprite, s => s.name.Equals(String.Format("f_stg{0}_{1:D2}", paddedNo, i + 1)));
			yield return null;
		}
		
		// 背景
		GameObject bg = GameObject.Find("BG");
		SpriteRenderer[] baseLayers = bg.transform.Find("BaseLayer").GetComponentsInChildren<SpriteRenderer>();
		SpriteRenderer[] layers1 = bg.transform.Find("Layer1").GetComponentsInChildren<SpriteRenderer>();
		yield return null;
		
		foreach (SpriteRenderer renderer in baseLayers)
		{
			renderer.sprite = area.baseBG;
			yield return null;
		}
		foreach (SpriteRenderer renderer in layers1)
		{
			renderer.sprite = area.frontBG;
			// The front layer also needs its mask texture; reading renderer.material gives each
			// renderer its own material instance.
			renderer.material.SetTexture("_MaskTex", area.frontBG_mask.texture);
			yield return null;
		}
		yield break;
	}
}
