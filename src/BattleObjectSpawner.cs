/*
 * Keeps one pooled instance of prefabs at the spawner's position, parented to the spawner. The
 * first Update removes the spawner's own sprite and picks a frame slot. The next Update records
 * the position. After that, a new instance is allocated only when the previous one no longer
 * passes Unity's object test and the game is not paused.
 */
using UnityEngine;
using System;


public class BattleObjectSpawner : MonoBehaviour
{
	public GameObject prefabs;
	
	GameObject instance;
	bool innerAwaked = false;
	bool initialized = false;
	int updateNo = 0;
	Vector3 spawnPosition = Vector3.zero;

	void OnEnable()
	{
		initialized = false;
	}

	void Update()
	{
		if (!innerAwaked)
		{
			this.InnerAwake();
		}
		else if (!initialized)
		{
			this.Initialize();
		}
		else
		{
			if (instance)
			{
				return;
			}

			if (Time.timeScale == 0f)
			{// ポーズ中なら生成しない
				return;
			}

			// Checks only one frame in eight; the random slot from InnerAwake spreads spawners
			// across those frames.
			if ((Time.frameCount & 7) != updateNo)
			{
				return;
			}

			var pool = PoolContainer.GetPool(prefabs);
			instance = pool.AllocateInstance();
			instance.transform.position = this.spawnPosition;
			instance.transform.parent = this.transform;
		}
	}
	
	private void InnerAwake()
	{
		var spRenderer = GetComponent<SpriteRenderer>();
		if (spRenderer)
		{
			Destroy(spRenderer);
		}
		updateNo = UnityEngine.Random.Range(0, 8);
		innerAwaked = true;
	}

	/// <summary>
	/// OnEnable clears initialized, so a re-enabled spawner forgets its old instance and re-reads
	/// its position.
	/// </summary>
	private void Initialize()
	{
		this.instance = null;
		this.spawnPosition = transform.position;
		this.initialized = true;
	}
}
