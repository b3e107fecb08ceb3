/*
 * Builds an endless ground from pooled prefab groups, placing each one at the previous group's
 * exiter. PreLoad must be polled until it returns true. It agrees on a shared stage seed (the
 * server draws it and sends it; other peers get it through ChangeSeed), uses the seed to decide
 * which groups the mission's setting keeps, and warms the pools. SetFirstGroup then lays out three
 * fixed groups and switches to the mission's settings. After that, BattleExiterController calls
 * ExitedGroundPart and DeleteGroup to append and remove groups. RandomGroupID reseeds from
 * stageSeed and stores its result as the next seed, so peers with the same seed and the same calls
 * get the same sequence.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


public class BattleGroundController : MonoBehaviour
{
	[Serializable]
	public class GroupData
	{
		public GameObject prefabs;
		public int weight;
		public bool required;
	}
	
	[Serializable]
	public class GroupSetting
	{
		public int missionTypeID;
		public GroupData[] groups;
		public int requiredCount;
	}

	public GroupSetting firstGroupSettings;
	public GroupSetting itemBoxGroupSettings;

	public GroupSetting[] settings;
	public int itemGroupRange = 5;

	public int minGroups;

	/// <summary>
	/// Index of the last chosen group, left out of the next draw; -1 means none.
	/// </summary>
	int recentlyGroupIndex = -1;

	public int nextScore {get; private set;}
	public int nextSweetsCount {get; private set;}

	int missionID = 20;
	public int testMissionID;

	public float velocityX {get; private set;}

	public int level {get; private set;}

	float[] speedList;
	
	GroupSetting currentSettings;
	Dictionary<int, GameObject> currentGroups;
	
	public Transform playerTransform {get; set;}

	
	/// <summary>
	/// Key for the next group in currentGroups, and the count of groups created so far.
	/// </summary>
	int appendIndex = 0;

	int totalWeight = 0;
	int validGroupCount = 0;
	IEnumerator preLoader;
	/// <summary>
	/// Key of the oldest group still to be removed.
	/// </summary>
	int deleteIndex = 0;
	public int speedLevel {get; private set;}

	bool firstGroupSetted = false;

	/// <summary>
	/// Zero means no seed has been agreed yet.
	/// </summary>
	public int stageSeed = 0;

	public int progressCount { get; set; }
	public int progressCountMax { get; set; }
	public int battleRank { get; private set; }
	public int battleMission { get; private set; }

	BattleMissionSetting missionSetting;
	SessionController session;

	void Start()
	{
		currentGroups = new Dictionary<int, GameObject>();
		session = RefCache.Get<SessionController>("SessionController");
	}
	
	IEnumerator PreLoadImpl()
	{
		var setting = ArrayExtensions.Find(settings, s => s.missionTypeID == missionID);
		// This rewrites the groups array of the shared setting object itself, so later
		// ChangeMission and CreateGroup calls see only the groups kept here.
		setting.groups = setting.groups.Where(g => g.weight > 0).ToArray();
		progressCount = 2; yield return null;

		if (session.isServer)
		{
			stageSeed = Mathf.FloorToInt(UnityEngine.Random.value * 2147483647); // == (2^31 - 1)
			session.SendPacket(new StageInfoPacket(stageSeed));
			yield return null;
		}
		while (stageSeed == 0) yield return null;

		// The number of extra groups still to draw: requiredCount 6 with 2 required groups gives 4
		// draws.
		int numAdditionals = setting.requiredCount - setting.groups.Count(g => g.required);
		UnityEngine.Random.InitState(stageSeed);
		while (numAdditionals > 0)
		{
			var candidates = setting.groups.Where(g => g.required == false);
			int sum = candidates.Select(g => g.weight).Sum();
			// Weighted draw: weights are subtracted from the front until seed reaches the
			// remainder. With weights 5,3,2 (sum 10), seed 7 takes the first group and seed 3
			// takes the second. Because Where is lazy, a group marked required drops out of the
			// next draw.
			int seed = UnityEngine.Random.Range(0, sum);
			for (int i = 0; i < candidates.Count(); ++i)
			{
				sum -= candidates.ElementAt(i).weight;
				if (seed >= sum)
				{
					candidates.ElementAt(i).required = true;
					break;
				}
			}
			yield return null;
			--numAdditionals;
		}
		setting.groups = setting.groups.Where(g => g.required).ToArray();
		progressCount = 4;
		
		// すべてのグループをインスタンス化してキャッシュする
		for (int gi = setting.groups.Length - 1; gi >= 0; --gi)
		{
			var pool = PoolContainer.GetPool(setting.groups[gi].prefabs);
			GameObject instance = pool.AllocateInstance();
			yield return null;

			Vector3 position = instance.transform.position;
			position.x = 0f;
			instance.transform.position = position;
			yield return null;
			
			pool.ReleaseInstance(instance);
		}
        // Reaching progressCountMax marks the load as complete; the following PreLoad call then
        // returns true.
        progressCount = progressCountMax; yield return null;
	}

	/// <summary>
	/// The first call only sets up the coroutine. progressCount then steps through 0, 2, 4 and 5
	/// for a progress display.
	/// </summary>
	public bool PreLoad()
	{
		if (this.preLoader == null)
		{
			progressCount = 0;
			progressCountMax = 5;
			this.preLoader = this.PreLoadImpl();
			return false;
		}
		return !this.preLoader.MoveNext();
	}

	public void ExitedGroundPart()
	{
		// Ignored until SetFirstGroup or SetMiddleResultGroup has chosen settings.
		if (currentSettings == null) return;
		
		AddNewGroup(RandomGroupID());
	}

	public void LevelUp()
	{
		ChangeSpeed(speedLevel + 1);
	}

	/// <summary>
	/// speedList is only filled by ChangeSpeed, so ChangeSpeed must run first.
	/// </summary>
	public float GetBaseVelocityX()
	{
		return speedList[speedLevel];
	}

	/// <summary>
	/// The level is clamped to the list: with four speeds, ChangeSpeed(7) gives level 3 and
	/// ChangeSpeed(-2) gives level 0.
	/// </summary>
	public void ChangeSpeed(int speed)
	{
		speedLevel = speed;
		
		if (speedList == null)
		{
			BattleSceneController sceneCtrl = RefCache.Get<BattleSceneController>("BattleSceneController");
			speedList = sceneCtrl.speedList;
		}
		
		if (speedLevel < 0) speedLevel = 0;
		if (speedLevel > speedList.Count() - 1) speedLevel = speedList.Count() - 1;
		
		velocityX = speedList[speedLevel];
	}

	public void SetFirstGroup()
	{
		if (firstGroupSetted) return;
		
		recentlyGroupIndex = -1;
		currentSettings = firstGroupSettings;
		totalWeight = currentSettings.groups.Select(g => g.weight).Sum();
		validGroupCount = currentSettings.groups.Length;

		// 固定グループ追加
		AddNewGroup(0);
		AddNewGroup(0);
		AddNewGroup(0);
		
		// mission_type_idからどんなステージかを決定する

		var players = PlayersManager.instance;
		// ChangeMission uses settings[0] when no setting matches this mission type.
		missionID = players.nowBtlMissionSetting.mission_type_id;
		ChangeMission(missionID);

		ChangeSpeed(0);
		AddNewGroup(RandomGroupID());

		firstGroupSetted = true;
	}

	public void SetMiddleResultGroup()
	{
		recentlyGroupIndex = -1;
		currentSettings = null;
		totalWeight = 0;
		validGroupCount = 0;
		
		currentSettings = firstGroupSettings;
		totalWeight = currentSettings.groups.Select(g => g.weight).Sum();
		validGroupCount = currentSettings.groups.Length;

		// 追加
		AddNewGroup(RandomGroupID());
	}
	
	void ChangeMission(int missionID)
	{
		this.missionID = missionID;
		recentlyGroupIndex = -1;

		currentSettings = ArrayExtensions.Find(settings, s => s.missionTypeID == missionID);
		if (currentSettings == null) {
			currentSettings = settings[0];
		}

		totalWeight = currentSettings.groups.Select(g => g.weight).Sum();
		validGroupCount = currentSettings.groups.Length;
	}

	void ChangeSettings(GroupSetting setting)
	{
		if (setting != currentSettings)
		{
			currentSettings = setting;
			recentlyGroupIndex = -1;

			totalWeight = currentSettings.groups.Select(g => g.weight).Sum();
			validGroupCount = currentSettings.groups.Length;
		}
	}
	
	/// <summary>
	/// Example: weights [4,3,2] with group 2 used last gives sumWeight 7. If the seeded draw is 5,
	/// that 5 also becomes stageSeed. The loop skips index 2, then subtracts 3 to get 4, which is
	/// at most 5, so it returns 1. A draw of 2 would go on to index 0.
	/// </summary>
	int RandomGroupID()
	{
		int sumWeight = this.totalWeight;
		var groups = this.currentSettings.groups;
		
		if (recentlyGroupIndex >= 0)
		{
			sumWeight -= groups[recentlyGroupIndex].weight;
		}

		UnityEngine.Random.InitState(stageSeed);
		int seed = UnityEngine.Random.Range(0, sumWeight);
		stageSeed = seed;
		for (int i = groups.Length - 1; i >= 0; --i)
		{
			if (recentlyGroupIndex == i) continue;
				
			sumWeight -= groups[i].weight;
			if (sumWeight <= seed)
			{
				// With only one group, nothing is excluded, so that group can repeat.
				if (validGroupCount > 1) this.recentlyGroupIndex = i;
				return i;
			}
		}
		return -1;
	}
	
	void AddNewGroup(int nextGroupID)
	{
		CreateGroup(missionID, nextGroupID);
	}


	/// <summary>
	/// An out-of-range ID such as -1 creates nothing. The first group sits at the origin; each
	/// later one starts at its predecessor's exiter.
	/// </summary>
	void CreateGroup(int missionID, int groupID)
	{
		// 生成するグループがない場合はreturn
		if (groupID < 0) return;
		if (groupID >= currentSettings.groups.Length) return;
		
		// グループを生成
		var pool = PoolContainer.GetPool(currentSettings.groups[groupID].prefabs);
		
		GameObject instance = pool.AllocateInstance();

		instance.transform.position = Vector3.zero;
		
		int frontIndex = appendIndex - 1;
		if (frontIndex >= 0)
		{
			// 一つ手前のグループから生成位置を計算
			var frontCtrl = currentGroups[frontIndex].GetComponent<BattleGroundPartController>();

			// 次に出るステージの位置を調整する

			instance.transform.position = frontCtrl.exiter.transform.position;
		}
		
		// グループを登録
		currentGroups[appendIndex++] = instance;

		// Past minGroups, every itemGroupRange-th group switches the next draw to item box groups.
		// With range 5 and minGroups 3, group 5 triggers item boxes and group 6 switches back to
		// the mission settings.
		if (appendIndex % itemGroupRange == 0 && appendIndex > minGroups)
		{
            ChangeSettings(this.itemBoxGroupSettings);
		}
		else if (appendIndex > minGroups)
		{
			var setting = ArrayExtensions.Find(settings, s => s.missionTypeID == missionID);
			if (setting == null) setting = settings[0];
			ChangeSettings(setting);
		}
	}

	/// <summary>
	/// Removes the oldest group by deactivating it, but only while more than minGroups are held.
	/// deleteIndex advances even when its key is absent.
	/// </summary>
	public void DeleteGroup()
	{
		if (currentGroups.Count <= minGroups) return;

		// 追加されたグループを削除
		if (currentGroups.ContainsKey(deleteIndex))
		{
			currentGroups[deleteIndex].SetActive(false);
			currentGroups.Remove(deleteIndex);
		}
		++deleteIndex;
	}

	/// <summary>
	/// Called when the server's seed arrives; this releases the wait in PreLoadImpl.
	/// </summary>
	public void ChangeSeed(int seed)
	{
		this.stageSeed = seed;
	}
}
