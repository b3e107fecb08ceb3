/*
 * Shared base for UFO enemies. It maps the inspector level Lv1 to Lv4 onto a RunSetting enemy
 * entry, from which score and fire points are looked up, and it supplies hit reactions and pooled
 * effects to subclasses. ApplyEffectDefeat picks the player's response by the player's state: a
 * dashing or grounded player gets a tackle, while airborne contact either bounces the player with
 * a stamp effect or pushes them down with a head-butt effect, as set by reflect. Effects come from
 * PoolContainer and are placed at fixed offsets from the UFO, and IsFarFromCamera tells when the
 * UFO has fallen behind the view.
 */
using System;
using System.Linq;
using UnityEngine;

public abstract class EventUFOBaseController : MonoBehaviourExtends {
	//	演出に使うカーブ用
	public	enum ReflectType {
		Normal,
		Upper,
		Lower,
	}

	public	enum UFOType : int {
		Lv1 = 1,
		Lv2 = 2,
		Lv3 = 3,
		Lv4 = 4,
	}

	protected abstract void UpdateImpl();

	public	ReflectType	reflect;
	public	UFOType ufoType = UFOType.Lv1;
	public	float		hoppingForce = 25.5f;

	public	GameObject	plaster;
	public	GameObject	smogEffect;
	public	GameObject	tackleEffect;
	public	GameObject	stampEffect;
	public	GameObject	headButtEffect;

	protected	Vector3	plasterPosition 		= new Vector3(-1.20f, 0.85f, 0.00f);
	protected	Vector3	tackleEffectPosition 	= new Vector3(-2.50f, 0.00f, 0.00f);
	protected	Vector3	stampEffectPosition 	= new Vector3( 0.00f, 2.75f, 0.00f);
	protected	Vector3	headButtEffectPosition 	= new Vector3( 0.00f,-1.25f, 0.00f);

	protected	EventUFOAnimationController animeController__;

	public	int	score	{
		get {
			return EnemyParameters.GetScore(enemyType);
		}
	}

	public	int	firePoint	{ 
		get {
			return EnemyParameters.GetFirePoint(enemyType);
		}
	}

	/// <summary>
	/// The component is looked up lazily on the child named "AnimationSprite" and then cached.
	/// While no such child or component exists, the lookup repeats on each access and returns null.
	/// </summary>
	protected EventUFOAnimationController animeController {
		get {
			if (animeController__ == null) {
				Transform tf = transform.Find("AnimationSprite");
				animeController__ = (tf != null) ? tf.GetComponent<EventUFOAnimationController>() : null;
			}
			return animeController__;
		}
	}

	protected RunSetting.Enemy enemyType {
		get {
			// Lv1 is also the fallback for any value outside the four levels, for example a
			// UFOType cast from 5.
			RunSetting.Enemy e = RunSetting.Enemy.UFOLv1;
			switch(ufoType) {
				case UFOType.Lv1: { e = RunSetting.Enemy.UFOLv1; break; }
				case UFOType.Lv2: { e = RunSetting.Enemy.UFOLv2; break; }
				case UFOType.Lv3: { e = RunSetting.Enemy.UFOLv3; break; }
				case UFOType.Lv4: { e = RunSetting.Enemy.UFOLv4; break; }
			}
			return e;
		}
	}

	protected Transform cameraTransform {
		get {
			// Returns null when no camera controller is registered, which IsFarFromCamera treats
			// as not far.
			if (!RefCache.Contains("CameraController")) {
				return null;
			}

			CameraController cameraController = RefCache.Get<CameraController>("CameraController");
			return cameraController.transform;
		}
	}

	protected void ApplyEffectDefeat(PlayerController player) {
		AddPlaster();

		if (player.isDashMode) {
			AudioPlayer.PlaySE("Tackle");
		} else if (player.isGrounded) {
			EmitTackleEffect();			
			AudioPlayer.PlaySE("Tackle");
		} else {
			// In this branch the player is airborne, so the starting value is true. Normal then
			// requires the player to be falling, Upper forces a bounce and Lower forces a
			// head-butt.
			bool isHit = !player.isGrounded;
			if(reflect == ReflectType.Normal) {
				isHit = player.isFalling;
			}

			if(reflect == ReflectType.Upper) isHit = true;
			if(reflect == ReflectType.Lower) isHit = false;
			
			if (isHit) {
				// 主人公を跳ねさせる
				player.Hop(hoppingForce);
				EmitStampEffect();
			} else {
				// 破裂効果音再生
				AudioPlayer.PlaySE("HeadButt");
				// 速度をセット
				Vector2 v = player.GetComponent<Rigidbody2D>().velocity;
				// Setting the vertical speed to -8 while keeping the horizontal speed sends the
				// player downward off the UFO's underside.
				v.y = -8;
				player.GetComponent<Rigidbody2D>().velocity = v;
				EmitHeadButtEffect();
			}
		}
	}
	
	protected void AddPlaster() {
		if (!plaster) return;
		GameObject go = PoolContainer.GetPool(plaster).AllocateInstance();
		// The plaster is parented to the UFO with a local offset so it moves with the UFO, unlike
		// the other effects, which are placed once in world space.
		go.transform.parent = transform;
		go.transform.localPosition = plasterPosition;
	}

	protected void EmitTackleEffect() {
		if (!tackleEffect) return;
		GameObject go = PoolContainer.GetPool(tackleEffect).AllocateInstance();
		go.transform.position = transform.position + tackleEffectPosition;
	}

	protected void EmitStampEffect() {
		if (!stampEffect) return;
		GameObject go = PoolContainer.GetPool(stampEffect).AllocateInstance();
		go.transform.position = transform.position + stampEffectPosition;
	}

	protected void EmitHeadButtEffect() {
		if (!headButtEffect) return;
		GameObject go = PoolContainer.GetPool(headButtEffect).AllocateInstance();
		go.transform.position = transform.position + headButtEffectPosition;
	}


	protected void EmitSmog() {
		GameObject go = PoolContainer.GetPool(smogEffect).AllocateInstance();
		// A random point in the unit circle scatters each puff up to one unit from the UFO's
		// centre in X and Y.
		Vector2 c2 = UnityEngine.Random.insideUnitCircle;
		Vector3 p = transform.position;
		p.x += c2.x;
		p.y += c2.y;
		go.transform.position = p;
	}

	protected bool IsFarFromCamera() {
		if (cameraTransform == null) {
			return false;
		}
		// True once the UFO is more than 28 units left of the camera; for example, a camera at
		// x=100 and a UFO at x=71 gives 29.
		return (cameraTransform.position.x - transform.position.x > 28);
	}
}
