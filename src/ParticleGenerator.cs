/*
 * Spawns short-lived sprite particles from a fixed pool. Generate queues a sprite into a 1024-slot
 * ring buffer. Once the pool is built, each frame GenerateUpdate takes at most one queued sprite
 * and sets up an inactive pooled ParticleController with a random offset, scale, rotation, speed
 * and angle. Construct builds the pool over two frames: first a parent GameObject, then 32
 * inactive prefab instances under it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// パーティクルジェネレータ
/// </summary>
public class ParticleGenerator : MonoBehaviourExtends {
	/// <summary>
	/// 状態
	/// </summary>
	private enum State {
		Construct,	///< 構築
		Generate,	///< 生成
	}

	/// <summary>
	/// 構築、更新処理の登録
	/// </summary>
	private void Awake() {
		this.stateMachine = new StateMachine<State>();
		this.stateMachine.Add(State.Construct, null, this.ConstructUpdate);
		this.stateMachine.Add(State.Generate, null, this.GenerateUpdate);
		this.stateMachine.SetState(State.Construct);
		UpdateProxy.Add(this.UpdateImpl);
	}

	/// <summary>
	/// アクティブ時の開始処理
	/// </summary>
	private void OnEnable() {
		if (this.stateMachine != null) {
			UpdateProxy.Add(this.UpdateImpl);
		}
	}

	/// <summary>
	/// アクティブ時の終了処理
	/// </summary>
	private void OnDisable() {
		UpdateProxy.Remove(this.UpdateImpl);
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void UpdateImpl() {
		this.stateMachine.Update();
	}

	/// <summary>
	/// 構築時の更新
	/// </summary>
	private void ConstructUpdate() {
		// The first frame only creates the parent and returns; the pool is filled on the next
		// frame.
		if (this.particleBuffers == null) {
			this.particleBuffers = new GameObject(ParticleGenerator.BUFFER_OBJECT_NAME);
			this.particleBuffers.transform.position = Vector3.zero;
			return;
		}

		// Instances start inactive, because GenerateImpl treats an inactive instance as free.
		for (int i = 0; i < this.instanceBuffer.Length; i++) {
			this.instanceBuffer[i] = GameObject.Instantiate(this.particlePrefabs) as GameObject;
			this.instanceBuffer[i].transform.position = Vector3.zero;
			this.instanceBuffer[i].transform.parent = this.particleBuffers.transform;
			this.instanceBuffer[i].SetActive(false);
		}
		this.stateMachine.SetState(State.Generate);
	}

	/// <summary>
	/// 生成時の更新
	/// </summary>
	private void GenerateUpdate() {
		if (Time.timeScale == 0.0f) {
			return;
		}
		// An empty head slot means the queue is empty.
		if (this.spriteRingBuffer[this.headIndex] == null) {
			return;
		}
		this.GenerateImpl(this.spriteRingBuffer[this.headIndex]);
		// Clearing the slot frees it for Generate, which treats any non-null slot as occupied.
		this.spriteRingBuffer[this.headIndex] = null;
		// Masking with 1023 wraps the index, for example 1023 + 1 = 1024 and 1024 & 1023 = 0. This
		// works only because SPRITE_MAX is a power of two.
		this.headIndex = ++this.headIndex & ParticleGenerator.SPRITE_COUNT_MASK;
	}

	/// <summary>
	/// パーティクルの生成
	/// </summary>
	/// <param name="sprite">スプライト</param>
	private void GenerateImpl(Sprite sprite) {
		// If no inactive instance is found, the sprite is not shown at all, since GenerateUpdate
		// clears its slot anyway.
		var instance = this.instanceBuffer.Find(o => !o.activeSelf);
		if (instance == null) {
			return;
		}
		ParticleController particleController = instance.GetComponent<ParticleController>();
		// Life and position must be set before SetVelocity, because SetVelocity takes the current
		// position as the start and multiplies by life to find the goal.
		particleController.life = ParticleGenerator.LIFE_TIME;
		particleController.SetPosition(this.transform.position, 0.0f, UnityEngine.Random.Range(ParticleGenerator.RELATIVE_Y_MIN, ParticleGenerator.RELATIVE_Y_MAX));
		particleController.SetScale(UnityEngine.Random.Range(ParticleGenerator.SCALING_MIN, ParticleGenerator.SCALING_MAX));
		particleController.SetSprite(sprite);
		particleController.SetRotateZ(UnityEngine.Random.Range(ParticleGenerator.ROTATION_Z_MIN, ParticleGenerator.ROTATION_Z_MAX));
		// A speed of 4 to 8 multiplied by a life of 0.5 gives a travel of 2 to 4 units, at -12.5
		// to 45 degrees.
		particleController.SetVelocity(UnityEngine.Random.Range(ParticleGenerator.VELOCITY_MIN, ParticleGenerator.VELOCITY_MAX), UnityEngine.Random.Range(ParticleGenerator.ANGLE_MIN, ParticleGenerator.ANGLE_MAX));
		particleController.Initialize();
	}

	/// <summary>
	/// 生成
	/// </summary>
	/// <param name="sprite">スプライト</param>
	public void Generate(Sprite sprite) {
		// When the ring is full, the new sprite is dropped instead of overwriting one that has not
		// been generated yet.
		if (this.spriteRingBuffer[this.tailIndex] != null) {
			return;
		}
		this.spriteRingBuffer[this.tailIndex] = sprite;
		this.tailIndex = ++this.tailIndex & ParticleGenerator.SPRITE_COUNT_MASK;
	}

	private const string BUFFER_OBJECT_NAME = "ParticleBuffers__";	///< パーティクルバッファのオブジェクト名
	private const float RELATIVE_Y_MIN = -0.5f;						///< 相対Y座標の最小値
	private const float RELATIVE_Y_MAX = 0.5f;						///< 相対Y座標の最大値
	private const float SCALING_MIN = 1.0f;							///< 倍率の最小値
	private const float SCALING_MAX = 1.5f;							///< 倍率の最大値
	private const float ROTATION_Z_MIN = -45.0f;					///< 角度(Z)の最小値
	private const float ROTATION_Z_MAX = 45.0f;						///< 角度(Z)の最大値
	private const float VELOCITY_MIN = 4.0f;						///< 速度の最小値
	private const float VELOCITY_MAX = 8.0f;						///< 速度の最大値
	private const float ANGLE_MIN = -12.5f;							///< 角速度の最小値
	private const float ANGLE_MAX = 45.0f;							///< 角速度の最大値
	private const float LIFE_TIME = 0.5f;							///< 寿命

	public GameObject particlePrefabs;								///< パーティクルプレハブ
	private StateMachine<State> stateMachine;						///< 状態機械
	private const int PARTICLE_MAX = 32;							///< パーティクル数の最大値
	/// <summary>
	/// This pool of prefab instances is filled during Construct and reused by GenerateImpl.
	/// </summary>
	private GameObject[] instanceBuffer = new GameObject[ParticleGenerator.PARTICLE_MAX];	///< パーティクルバッファ
	private const int SPRITE_MAX = 1024;							///< スプライト数の最大値
	private const int SPRITE_COUNT_MASK = 1023;						///< インデックスの最大値を算出するためのビットマスク
	private Sprite[] spriteRingBuffer = new Sprite[ParticleGenerator.SPRITE_MAX];			///< スプライトリングバッファ
	private int headIndex;											///< リングバッファの先頭インデックス
	private int tailIndex;											///< リングバッファの終端インデックス
	private GameObject particleBuffers;								///< パーティクルバッファ
}
