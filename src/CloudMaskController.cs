/*
 * Adds or removes the Player layer in this object's PlatformEffector2D collider mask each frame.
 * The player, effector and collider are fetched lazily through caching properties. Start adds the
 * Battle1 to Battle4 layers to the mask. The player is masked out in last-spurt mode or when dead;
 * otherwise it is masked out exactly while dashing.
 */
using UnityEngine;

//-------------------------------------
//! 雲のプレイヤー衝突マスク制御.
//-------------------------------------
public class CloudMaskController : MonoBehaviour
{
	private PlayerController player__;
	private PlayerController player
	{
		get
		{
			if (this.player__ == null)
				this.player__ = RefCache.Get<PlayerController>("PlayerController");
			return this.player__;
		}
	}

	private PlatformEffector2D effector__;
	private PlatformEffector2D effector
	{
		get
		{
			if (this.effector__ == null)
				this.effector__ = this.GetComponent<PlatformEffector2D>();
			return this.effector__;
		}
	}

	private BoxCollider2D boxCollider__;
	private BoxCollider2D boxCollider
	{
		get
		{
			if (this.boxCollider__ == null)
				this.boxCollider__ = this.GetComponent<BoxCollider2D>();
			return this.boxCollider__;
		}
	}

	private int PLAYER_LAYER;

	void Start()
	{
		// 用意.
		this.PLAYER_LAYER = LayerMask.GetMask("Player");
		this.effector.colliderMask |= LayerMask.GetMask("Battle1");
		this.effector.colliderMask |= LayerMask.GetMask("Battle2");
		this.effector.colliderMask |= LayerMask.GetMask("Battle3");
		this.effector.colliderMask |= LayerMask.GetMask("Battle4");
	}

	//-------------------------------------
	// 有効化.
	//-------------------------------------
	void OnEnable()
	{
		// Cleared on every enable so the property looks the player up again through RefCache.
		this.player__ = null;
		
		//------------------
		//処理登録.
		UpdateProxy.Add(this.UpdateImpl);
	}

	//-------------------------------------
	// 無効化.
	//-------------------------------------
	void OnDisable()
	{
		//------------------
		//処理登録解除.
		UpdateProxy.Remove(this.UpdateImpl);
	}
	
	//-------------------------------------
	// 更新処理.
	//-------------------------------------
	private void UpdateImpl()
	{
		if (this.effector == null)
			return;

		if (this.player == null)
			return;

		// プレイヤーをマスクする.
		if (this.player.isLastSpurtMode || this.player.IsDead())
		{
			if ((this.effector.colliderMask & this.PLAYER_LAYER) != 0)
			{
				this.effector.colliderMask &= ~PLAYER_LAYER;
			}
		}
		// プレイヤーからマスク無しにする.
		else if (this.player.isDashMode != ((this.effector.colliderMask & this.PLAYER_LAYER) == 0))
		{
			// XOR flips the player bit only when it disagrees with dash mode: a dash removes it
			// and normal running adds it back.
			this.effector.colliderMask ^= PLAYER_LAYER;
		}
	}
}
