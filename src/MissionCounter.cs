/*
 * Tracks progress toward one mission during a run: the constructor fixes the mission type and a
 * target threshold. Callers then feed events in through the Update* methods, which overwrite the
 * running count with a score, spin score or mileage, and through the CountUpObject overloads,
 * which add one when an enemy, sweets item or named action matches the mission type. Every
 * CountUpObject call also tallies the object name in aggregate, whatever the mission type, so
 * aggregate records all reported objects while count holds only the matching ones. The percent
 * property turns count into a 0–100 progress value against threshold. The GetMissionType overloads
 * and IsEqualToMissionType read no instance state: they sort an enemy, a sweets type or a name
 * string into a mission category, and test whether a name counts toward a type, including the
 * roll-up of specific categories into EnemyAll, SweetsAll and EventBoss.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionCounter
{
	/// <summary>
	/// Count starts at zero and aggregate starts empty, so a fresh counter reports 0 percent unless
	/// threshold is zero or negative, in which case it reports 100 at once; nothing in this class
	/// reads startAt, endAt or rank after storing them.
	/// </summary>
	public MissionCounter (RunSceneController.MissionType type, int rank, string startAt, string endAt, long threshold) {
		this.type = type;
		this.rank = rank;
		this.aggregate = new Dictionary<string, int>();
		this.startAt = startAt;
		this.endAt = endAt;
		this.threshold = threshold;
		this.count = 0;
	}
	/// <summary>
	/// Fixed at construction; it decides which Update* method or CountUpObject case may change
	/// count, and every other path leaves count alone.
	/// </summary>
	public RunSceneController.MissionType type {get; private set;}
	public int rank {get; private set;}
	/// <summary>
	/// Target for count; percent reaches 100 once count is at least this value. Its unit follows
	/// type, e.g. tenths of mileage for Distance (see UpdateMileage).
	/// </summary>
	private long threshold;
	/// <summary>
	/// For Score, SpinScore and Distance this is overwritten with the latest reading; for
	/// object-count types it grows by one per matching CountUpObject call. Nothing here resets it
	/// after construction.
	/// </summary>
	private long count;
	/// <summary>
	/// Per-name tally of every object passed to any CountUpObject overload, kept even when type
	/// ignores that object or is not an object-count type; only the property setter is private, the
	/// dictionary itself can still be changed by callers.
	/// </summary>
	public Dictionary<string, int> aggregate {get; private set;}
	public string startAt {get; private set;}
	public string endAt {get; private set;}
	public int percent {
		get {
			// Checked first, so with a non-negative count a zero threshold returns 100 before the
			// division is reached, and overshooting the target never reports more than 100.
			if (count >= threshold) {
				return 100;
			}
			// count * 100 / threshold is long integer division, so the value is already truncated
			// before FloorToInt sees it; e.g. count 37 and threshold 120 give 3700 / 120 = 30.
			return Mathf.FloorToInt(count * 100 / threshold);
		}
	}
	/// <summary>
	/// Replaces count rather than adding to it, so the caller must pass the run's running total;
	/// the call does nothing unless type is Score.
	/// </summary>
	public void UpdateScore(long score) {
		switch(this.type) {
		case RunSceneController.MissionType.Score:
			this.count = score;
			break;
		}
	}
	/// <summary>
	/// Same overwrite rule as UpdateScore, applied only when type is SpinScore.
	/// </summary>
	public void UpdateSpinScore (long spinScore)
	{
		switch(this.type) {
		case RunSceneController.MissionType.SpinScore:
			this.count = spinScore;
			break;
		}
	}
	/// <summary>
	/// Stores mileage in tenths, truncated: 12.37 becomes 123.7 and then 123, so a Distance
	/// threshold of 150 means 15.0 mileage. The call does nothing unless type is Distance.
	/// </summary>
	public void UpdateMileage (float mileage)
	{
		switch(this.type) {
		case RunSceneController.MissionType.Distance:
			this.count = Mathf.FloorToInt(mileage * 10);
			break;
		}
	}
	/// <summary>
	/// Returns false for six types: Score, SpinScore and Distance, which are fed by the Update*
	/// methods, and None, Event and UFO, which no method here advances. Every other type returns
	/// true and lets CountUpObject reach its switch.
	/// </summary>
	bool ObjectCountMissionType() {
		switch(this.type) {
		case RunSceneController.MissionType.None:
		case RunSceneController.MissionType.Event:
		case RunSceneController.MissionType.Score:
		case RunSceneController.MissionType.Distance:
		case RunSceneController.MissionType.SpinScore:
		case RunSceneController.MissionType.UFO:
			return false;
		default:
			return true;
		}
	}
	/// <summary>
	/// Enemy overload: the name is tallied in aggregate before the type check, so each reported
	/// enemy is recorded. Count then rises by one only if enemyType belongs to this mission's set,
	/// through the matching CountUpEnemy* helper. Mission types without a case here, such as sweets
	/// or jump missions, leave count unchanged.
	/// </summary>
	public void CountUpObject (string objectName, RunSetting.Enemy enemyType)
	{
		UpdateAggregate (objectName);
		// Score, distance and the other non-object types stop here, after the tally.
		if (ObjectCountMissionType() == false) {
			return;
		}
		switch(this.type) {
		case RunSceneController.MissionType.RedPiment:
			CountUpEnemyRedPiment (enemyType);
			break;
		case RunSceneController.MissionType.YellowPiment:
			CountUpEnemyYellowPiment (enemyType);
			break;
		case RunSceneController.MissionType.GreenPiment:
			CountUpEnemyGreenPiment (enemyType);
			break;
		case RunSceneController.MissionType.EnemyPiment:
			CountUpEnemyPiment (enemyType);
			break;
		case RunSceneController.MissionType.EnemyCarrot:
			CountUpEnemyCarrot (enemyType);
			break;
		case RunSceneController.MissionType.EnemyAll:
			CountUpEnemyVegetables (enemyType);
			break;
		case RunSceneController.MissionType.BlackCloud:
			CountUpEnemyBlackCloud (enemyType);
			break;
		case RunSceneController.MissionType.Meteo:
			CountUpEnemyMeteo (enemyType);
			break;
		case RunSceneController.MissionType.Needle:
			CountUpEnemyNeedle (enemyType);
			break;
		case RunSceneController.MissionType.Cactus:
			CountUpEnemyCactus (enemyType);
			break;
		case RunSceneController.MissionType.Broccoli:
			CountUpEnemyBroccoli (enemyType);
			break;
		case RunSceneController.MissionType.Eggplant:
			CountUpEnemyEggplant (enemyType);
			break;
		case RunSceneController.MissionType.Tomato:
			CountUpEnemyTomato (enemyType);
			break;
		case RunSceneController.MissionType.Pumpkin:
			CountUpEnemyPumpkin (enemyType);
			break;
		case RunSceneController.MissionType.Soldier:
			CountUpEnemySoldier (enemyType);
			break;
		case RunSceneController.MissionType.Nursepaddy:
			CountUpEnemyNursepaddy (enemyType);
			break;
		case RunSceneController.MissionType.KaizamuRobo:
			CountUpEnemyKaizamuRobo (enemyType);
			break;
		case RunSceneController.MissionType.Zombilibee:
			CountUpEnemyZombilibee (enemyType);
			break;
		case RunSceneController.MissionType.Babambaban:
			CountUpEnemyBabambaban (enemyType);
			break;
		case RunSceneController.MissionType.EventBoss:
			CountUpEnemyEventBoss (enemyType);
			break;
		case RunSceneController.MissionType.BlackPanda:
			CountUpEnemyBlackPanda (enemyType);
			break;
		}
	}
	/// <summary>
	/// Same flow as the enemy overload, for sweets and other pickups. One item can advance several
	/// kinds of mission: a DropSweetsLv2 counts for DropSweetsLv2, SweetsChocobi and SweetsAll, but
	/// each counter advances only for its own type.
	/// </summary>
	public void CountUpObject (string objectName, SweetsBase.SweetsType sweetsType)
	{
		UpdateAggregate (objectName);
		if (ObjectCountMissionType() == false) {
			return;
		}
		switch(this.type) {
		case RunSceneController.MissionType.DropSweetsLv1:
			CountUpSweetsDropSweetsLv1 (sweetsType);
			break;
		case RunSceneController.MissionType.DropSweetsLv2:
			CountUpSweetsDropSweetsLv2 (sweetsType);
			break;
		case RunSceneController.MissionType.DropSweetsLv3:
			CountUpSweetsDropSweetsLv3 (sweetsType);
			break;
		case RunSceneController.MissionType.DropSweetsLv4:
			CountUpSweetsDropSweetsLv4 (sweetsType);
			break;
		case RunSceneController.MissionType.SweetsAll:
			CountUpSweets (sweetsType);
			break;
		case RunSceneController.MissionType.SweetsConfeito:
			CountUpSweetsConfeito (sweetsType);
			break;
		case RunSceneController.MissionType.SweetsCandy:
			CountUpSweetsCandy (sweetsType);
			break;
		case RunSceneController.MissionType.SweetsCookie:
			CountUpSweetsCookie (sweetsType);
			break;
		case RunSceneController.MissionType.SweetsDonut:
			CountUpSweetsDonut (sweetsType);
			break;
		case RunSceneController.MissionType.SweetsCake:
			CountUpSweetsCake (sweetsType);
			break;
		case RunSceneController.MissionType.SweetsChocobi:
			CountUpSweetsChocobi (sweetsType);
			break;
		case RunSceneController.MissionType.SweetsCottonCandy:
			CountUpSweetsCottonCandy (sweetsType);
			break;
		case RunSceneController.MissionType.SweetsMacaron:
			CountUpSweetsMacaron (sweetsType);
			break;
		case RunSceneController.MissionType.Curry:
			CountUpCurry (sweetsType);
			break;
		case RunSceneController.MissionType.Medal:
			CountUpMedal (sweetsType);
			break;
        case RunSceneController.MissionType.Heart:
            CountUpHeart (sweetsType);
            break;
		case RunSceneController.MissionType.Buriburi:
			CountUpBuriBuri (sweetsType);
			break;
		case RunSceneController.MissionType.Grilled:
			CountUpGrilled (sweetsType);
			break;
		case RunSceneController.MissionType.Yumergy:
			CountUpYumergy (sweetsType);
			break;
		case RunSceneController.MissionType.Gem:
			CountUpGem (sweetsType);
			break;
		case RunSceneController.MissionType.RedPants:
			CountUpRedPant (sweetsType);
			break;
		}
	}
	/// <summary>
	/// Action overload: it counts named actions such as jumps and item uses by exact,
	/// case-sensitive equality between objectName and the mission's name, so a Jump mission counts
	/// only "Jump" and not "DoubleJump". It has no case for enemy or sweets types, so a name passed
	/// here for those missions only updates aggregate.
	/// </summary>
	public void CountUpObject (string objectName)
	{
		UpdateAggregate (objectName);
		if (ObjectCountMissionType() == false) {
			return;
		}
		switch(this.type) {
		case RunSceneController.MissionType.Jump:
			if (objectName.Equals("Jump")) {
				count += 1;
			}
			break;
		case RunSceneController.MissionType.DoubleJump:
			if (objectName.Equals("DoubleJump")) {
				count += 1;
			}
			break;
		case RunSceneController.MissionType.TripleJump:
			if (objectName.Equals("TripleJump")) {
				count += 1;
			}
			break;
		case RunSceneController.MissionType.Glide:
			if (objectName.Equals("Glide")) {
				count += 1;
			}
			break;
		case RunSceneController.MissionType.Damage:
			if (objectName.Equals("Damage")) {
				count += 1;
			}
			break;
		case RunSceneController.MissionType.FireMode:
			if (objectName.Equals("FireMode")) {
				count += 1;
			}
			break;
		case RunSceneController.MissionType.ItemDash:
			if (objectName.Equals("ItemDash")) {
				count += 1;
			}
			break;
		case RunSceneController.MissionType.ItemLadder:
			if (objectName.Equals("ItemLadder")) {
				count += 1;
			}
			break;
		case RunSceneController.MissionType.ItemMagnet:
			if (objectName.Equals("ItemMagnet")) {
				count += 1;
			}
			break;
		case RunSceneController.MissionType.ItemGiant:
			if (objectName.Equals("ItemGiant")) {
				count += 1;
			}
			break;
		case RunSceneController.MissionType.StartDash:
			if (objectName.Equals("StartDash")) {
				count += 1;
			}
			break;
		case RunSceneController.MissionType.LastSpurt:
			if (objectName.Equals("LastSpurt")) {
				count += 1;
			}
			break;
		}
	}
	/// <summary>
	/// Inserts zero for an unseen name and then increments it, so the first report of a name stores
	/// 1 and each repeat adds one. Names are compared by the dictionary's default string comparer,
	/// so they must match exactly.
	/// </summary>
	void UpdateAggregate (string objectName)
	{
		if (aggregate.ContainsKey (objectName) == false) {
			aggregate [objectName] = 0;
		}
		++aggregate[objectName];
	}

	/// <summary>
	/// Each CountUpEnemy* helper adds one when enemyType is in its set and ignores all other types;
	/// the red set covers the ground and flying red variants.
	/// </summary>
	void CountUpEnemyRedPiment (RunSetting.Enemy enemyType)
	{
		switch (enemyType) {
		case RunSetting.Enemy.RedEnemy:
		case RunSetting.Enemy.FlyingRedEnemy:
			count += 1;
			break;
		}
	}
	void CountUpEnemyYellowPiment (RunSetting.Enemy enemyType)
	{
		switch (enemyType) {
		case RunSetting.Enemy.YellowEnemy:
		case RunSetting.Enemy.FlyingYellowEnemy:
			count += 1;
			break;
		}
	}
	void CountUpEnemyGreenPiment (RunSetting.Enemy enemyType)
	{
		switch (enemyType) {
		case RunSetting.Enemy.NormalEnemy:
		case RunSetting.Enemy.FlyingEnemy:
			count += 1;
			break;
		}
	}
	/// <summary>
	/// EnemyPiment counts the union of the red, yellow and green (Normal/Flying) sets, six enemy
	/// types in all.
	/// </summary>
	void CountUpEnemyPiment (RunSetting.Enemy enemyType)
	{
		switch (enemyType) {
		case RunSetting.Enemy.FlyingEnemy:
		case RunSetting.Enemy.NormalEnemy:
		case RunSetting.Enemy.FlyingRedEnemy:
		case RunSetting.Enemy.RedEnemy:
		case RunSetting.Enemy.FlyingYellowEnemy:
		case RunSetting.Enemy.YellowEnemy:
			count += 1;
			break;
		}
	}
	void CountUpEnemyCarrot (RunSetting.Enemy enemyType)
	{
		if (enemyType == RunSetting.Enemy.TallEnemy) {
			count += 1;
		}
	}
	void CountUpEnemyMeteo (RunSetting.Enemy enemyType)
	{
		if (enemyType == RunSetting.Enemy.Meteo) {
			count += 1;
		}
	}
	void CountUpEnemyCactus (RunSetting.Enemy enemyType)
	{
		switch (enemyType) {
		case RunSetting.Enemy.NormalCactus:
		case RunSetting.Enemy.TallCactus:
			count += 1;
			break;
		}
	}
	void CountUpEnemyBroccoli (RunSetting.Enemy enemyType)
	{
		if (enemyType == RunSetting.Enemy.Broccoli) {
			count += 1;
		}
	}
	void CountUpEnemyEggplant (RunSetting.Enemy enemyType)
	{
		if (enemyType == RunSetting.Enemy.Eggplant) {
			count += 1;
		}
	}
	void CountUpEnemyTomato (RunSetting.Enemy enemyType)
	{
		switch (enemyType) {
		case RunSetting.Enemy.NormalTomato:
		case RunSetting.Enemy.BigTomato:
			count += 1;
			break;
		}
	}
	void CountUpEnemyPumpkin (RunSetting.Enemy enemyType)
	{
		if (enemyType == RunSetting.Enemy.Pumpkin) {
			count += 1;
		}
	}
	void CountUpEnemySoldier (RunSetting.Enemy enemyType)
	{
		if (enemyType == RunSetting.Enemy.DogSoldier) {
			count += 1;
		}
	}
	void CountUpEnemyNursepaddy (RunSetting.Enemy enemyType)
	{
		if (enemyType == RunSetting.Enemy.Nursepaddy) {
			count += 1;
		}
	}
	/// <summary>
	/// Used for EnemyAll. It counts 15 types: the piment, carrot, meteo, cactus, broccoli, tomato,
	/// eggplant and pumpkin sets. BlackCloud, Needle, DogSoldier, Nursepaddy, BlackPanda and the
	/// three types in CountUpEnemyEventBoss are not counted.
	/// </summary>
	void CountUpEnemyVegetables (RunSetting.Enemy enemyType)
	{
		switch (enemyType) {
		case RunSetting.Enemy.FlyingEnemy:
		case RunSetting.Enemy.Meteo:
		case RunSetting.Enemy.NormalEnemy:
		case RunSetting.Enemy.TallEnemy:
		case RunSetting.Enemy.FlyingRedEnemy:
		case RunSetting.Enemy.RedEnemy:
		case RunSetting.Enemy.FlyingYellowEnemy:
		case RunSetting.Enemy.YellowEnemy:
		case RunSetting.Enemy.NormalCactus:
		case RunSetting.Enemy.TallCactus:
		case RunSetting.Enemy.Broccoli:
		case RunSetting.Enemy.NormalTomato:
		case RunSetting.Enemy.BigTomato:
		case RunSetting.Enemy.Eggplant:
		case RunSetting.Enemy.Pumpkin:
			count += 1;
			break;
		}
	}
	void CountUpEnemyBlackCloud (RunSetting.Enemy enemyType)
	{
		if (enemyType == RunSetting.Enemy.BlackCloud) {
			count += 1;
		}
	}
	void CountUpEnemyNeedle (RunSetting.Enemy enemyType)
	{
		if (enemyType == RunSetting.Enemy.Needle) {
			count += 1;
		}
	}
	void CountUpEnemyKaizamuRobo (RunSetting.Enemy enemyType)
	{
		if (enemyType == RunSetting.Enemy.KaizamuRobo) {
			count += 1;
		}
	}
	void CountUpEnemyZombilibee (RunSetting.Enemy enemyType)
	{
		if (enemyType == RunSetting.Enemy.Zombilibee) {
			count += 1;
		}
	}
	void CountUpEnemyBabambaban (RunSetting.Enemy enemyType)
	{
		if (enemyType == RunSetting.Enemy.Babambaban) {
			count += 1;
		}
	}
	/// <summary>
	/// EventBoss counts any of three types that also have their own single-type missions, so one
	/// KaizamuRobo advances both a KaizamuRobo counter and an EventBoss counter.
	/// </summary>
	void CountUpEnemyEventBoss (RunSetting.Enemy enemyType)
	{
		switch (enemyType) {
		case RunSetting.Enemy.KaizamuRobo:
		case RunSetting.Enemy.Zombilibee:
		case RunSetting.Enemy.Babambaban:
			count += 1;
			break;
		}
	}
	void CountUpEnemyBlackPanda (RunSetting.Enemy enemyType)
	{
		if (enemyType == RunSetting.Enemy.BlackPanda) {
			count += 1;
		}
	}

	/// <summary>
	/// SweetsAll counts 22 types: every Sweets A–H level, MagnetSweets and the four DropSweets
	/// levels. Curry, medals, gems, Heart, RedPant, BuriBuri, Grilled and Yumergy are excluded.
	/// </summary>
	void CountUpSweets (SweetsBase.SweetsType sweetsType)
	{
		switch(sweetsType) {
		case SweetsBase.SweetsType.SweetsALv1:
		case SweetsBase.SweetsType.SweetsALv2:
		case SweetsBase.SweetsType.SweetsALv3:
		case SweetsBase.SweetsType.SweetsBLv1:
		case SweetsBase.SweetsType.SweetsBLv2:
		case SweetsBase.SweetsType.SweetsBLv3:
		case SweetsBase.SweetsType.SweetsC:
		case SweetsBase.SweetsType.SweetsDLv1:
		case SweetsBase.SweetsType.SweetsDLv2:
		case SweetsBase.SweetsType.SweetsELv1:
		case SweetsBase.SweetsType.SweetsELv2:
		case SweetsBase.SweetsType.SweetsF:
		case SweetsBase.SweetsType.SweetsGLv1:
		case SweetsBase.SweetsType.SweetsGLv2:
		case SweetsBase.SweetsType.SweetsGLv3:
		case SweetsBase.SweetsType.SweetsHLv1:
		case SweetsBase.SweetsType.SweetsHLv2:
		case SweetsBase.SweetsType.MagnetSweets:
		case SweetsBase.SweetsType.DropSweetsLv1:
		case SweetsBase.SweetsType.DropSweetsLv2:
		case SweetsBase.SweetsType.DropSweetsLv3:
		case SweetsBase.SweetsType.DropSweetsLv4:
			count++;
			break;
		}
	}
	void CountUpSweetsConfeito (SweetsBase.SweetsType sweetsType)
	{
		switch(sweetsType) {
		case SweetsBase.SweetsType.SweetsALv1:
		case SweetsBase.SweetsType.SweetsALv2:
		case SweetsBase.SweetsType.SweetsALv3:
			count++;
			break;
		}
	}
	/// <summary>
	/// Candy counts MagnetSweets along with the three B levels.
	/// </summary>
	void CountUpSweetsCandy (SweetsBase.SweetsType sweetsType)
	{
		switch(sweetsType) {
		case SweetsBase.SweetsType.SweetsBLv1:
		case SweetsBase.SweetsType.SweetsBLv2:
		case SweetsBase.SweetsType.SweetsBLv3:
		case SweetsBase.SweetsType.MagnetSweets:
			count++;
			break;
		}
	}
	void CountUpSweetsCookie (SweetsBase.SweetsType sweetsType)
	{
		if (sweetsType == SweetsBase.SweetsType.SweetsC) {
			count++;
		}
	}
	void CountUpSweetsDonut (SweetsBase.SweetsType sweetsType)
	{
		switch(sweetsType) {
		case SweetsBase.SweetsType.SweetsDLv1:
		case SweetsBase.SweetsType.SweetsDLv2:
			count++;
			break;
		}
	}
	/// <summary>
	/// Cake counts SweetsF together with the two E levels.
	/// </summary>
	void CountUpSweetsCake (SweetsBase.SweetsType sweetsType)
	{
		switch(sweetsType) {
		case SweetsBase.SweetsType.SweetsELv1:
		case SweetsBase.SweetsType.SweetsELv2:
		case SweetsBase.SweetsType.SweetsF:
			count++;
			break;
		}
	}
	/// <summary>
	/// Each of the four DropSweetsLv* helpers counts a single level, whereas CountUpSweetsChocobi
	/// counts all four.
	/// </summary>
	void CountUpSweetsDropSweetsLv1 (SweetsBase.SweetsType sweetsType)
	{
		if (sweetsType == SweetsBase.SweetsType.DropSweetsLv1) {
			count++;
		}
	}
	void CountUpSweetsDropSweetsLv2 (SweetsBase.SweetsType sweetsType)
	{
		if (sweetsType == SweetsBase.SweetsType.DropSweetsLv2) {
			count++;
		}
	}
	void CountUpSweetsDropSweetsLv3 (SweetsBase.SweetsType sweetsType)
	{
		if (sweetsType == SweetsBase.SweetsType.DropSweetsLv3) {
			count++;
		}
	}
	void CountUpSweetsDropSweetsLv4 (SweetsBase.SweetsType sweetsType)
	{
		if (sweetsType == SweetsBase.SweetsType.DropSweetsLv4) {
			count++;
		}
	}
	void CountUpSweetsChocobi (SweetsBase.SweetsType sweetsType)
	{
		switch(sweetsType) {
		case SweetsBase.SweetsType.DropSweetsLv1:
		case SweetsBase.SweetsType.DropSweetsLv2:
		case SweetsBase.SweetsType.DropSweetsLv3:
		case SweetsBase.SweetsType.DropSweetsLv4:
			count++;
			break;
		}
	}
	void CountUpSweetsCottonCandy (SweetsBase.SweetsType sweetsType)
	{
		switch(sweetsType) {
		case SweetsBase.SweetsType.SweetsGLv1:
		case SweetsBase.SweetsType.SweetsGLv2:
		case SweetsBase.SweetsType.SweetsGLv3:
			count++;
			break;
		}
	}
	void CountUpSweetsMacaron (SweetsBase.SweetsType sweetsType)
	{
		switch(sweetsType) {
		case SweetsBase.SweetsType.SweetsHLv1:
		case SweetsBase.SweetsType.SweetsHLv2:
			count++;
			break;
		}
	}
	void CountUpCurry (SweetsBase.SweetsType sweetsType)
	{
		switch(sweetsType) {
		case SweetsBase.SweetsType.CurryLv1:
		case SweetsBase.SweetsType.CurryLv2:
		case SweetsBase.SweetsType.CurryLv3:
			count++;
			break;
		}
	}
	/// <summary>
	/// Medal counts the three plain medal levels and the three dropped medal levels alike.
	/// </summary>
	void CountUpMedal (SweetsBase.SweetsType sweetsType)
	{
		switch(sweetsType) {
		case SweetsBase.SweetsType.MedalLv1:
		case SweetsBase.SweetsType.MedalLv2:
		case SweetsBase.SweetsType.MedalLv3:
		case SweetsBase.SweetsType.DropMedalLv1:
		case SweetsBase.SweetsType.DropMedalLv2:
		case SweetsBase.SweetsType.DropMedalLv3:
			count++;
			break;
		}
	}
	void CountUpGem (SweetsBase.SweetsType sweetsType)
	{
		switch(sweetsType) {
		case SweetsBase.SweetsType.GemLv1:
		case SweetsBase.SweetsType.GemLv2:
		case SweetsBase.SweetsType.GemLv3:
			count++;
			break;
		}
	}
	void CountUpRedPant (SweetsBase.SweetsType sweetsType)
	{
		if (sweetsType == SweetsBase.SweetsType.RedPant) {
			count++;
		}
	}
	void CountUpHeart (SweetsBase.SweetsType sweetsType)
	{
		if (sweetsType == SweetsBase.SweetsType.Heart) {
			count++;
		}
	}
	void CountUpBuriBuri (SweetsBase.SweetsType sweetsType)
	{
		if (sweetsType == SweetsBase.SweetsType.BuriBuri) {
			count++;
		}
	}
	void CountUpGrilled (SweetsBase.SweetsType sweetsType)
	{
		if (sweetsType == SweetsBase.SweetsType.Grilled) {
			count++;
		}
	}
	void CountUpYumergy (SweetsBase.SweetsType sweetsType)
	{
		if (sweetsType == SweetsBase.SweetsType.Yumergy) {
			count++;
		}
	}

	/// <summary>
	/// Sorts an enemy type into its mission category without reading instance state. Meteo maps to
	/// EnemyAll rather than to the Meteo type, and types without a case, such as BlackCloud, Needle
	/// or BlackPanda, return None.
	/// </summary>
	public RunSceneController.MissionType GetMissionType (RunSetting.Enemy enemyType)
	{
		switch(enemyType) {
		case RunSetting.Enemy.Broccoli:
			return RunSceneController.MissionType.Broccoli;
		case RunSetting.Enemy.Eggplant:
			return RunSceneController.MissionType.Eggplant;
		case RunSetting.Enemy.NormalTomato:
		case RunSetting.Enemy.BigTomato:
			return RunSceneController.MissionType.Tomato;
		case RunSetting.Enemy.Pumpkin:
			return RunSceneController.MissionType.Pumpkin;
		case RunSetting.Enemy.NormalCactus:
		case RunSetting.Enemy.TallCactus:
			return RunSceneController.MissionType.Cactus;
		case RunSetting.Enemy.FlyingEnemy:
		case RunSetting.Enemy.NormalEnemy:
		case RunSetting.Enemy.FlyingRedEnemy:
		case RunSetting.Enemy.RedEnemy:
		case RunSetting.Enemy.FlyingYellowEnemy:
		case RunSetting.Enemy.YellowEnemy:
			return RunSceneController.MissionType.EnemyPiment;
		case RunSetting.Enemy.TallEnemy:
			return RunSceneController.MissionType.EnemyCarrot;
		case RunSetting.Enemy.Meteo:
			return RunSceneController.MissionType.EnemyAll;
		}
		return RunSceneController.MissionType.None;
	}
	/// <summary>
	/// Follows the same groupings as the sweets helpers: each sweets family maps to its own type,
	/// and the four DropSweets levels map to SweetsChocobi rather than to a DropSweetsLv* type.
	/// Gems, Heart, RedPant, BuriBuri, Grilled and Yumergy return None.
	/// </summary>
	public RunSceneController.MissionType GetMissionType (SweetsBase.SweetsType sweetsType)
	{
		switch(sweetsType) {
		case SweetsBase.SweetsType.DropSweetsLv1:
		case SweetsBase.SweetsType.DropSweetsLv2:
		case SweetsBase.SweetsType.DropSweetsLv3:
		case SweetsBase.SweetsType.DropSweetsLv4:
			return RunSceneController.MissionType.SweetsChocobi;
		case SweetsBase.SweetsType.SweetsALv1:
		case SweetsBase.SweetsType.SweetsALv2:
		case SweetsBase.SweetsType.SweetsALv3:
			return RunSceneController.MissionType.SweetsConfeito;
		case SweetsBase.SweetsType.SweetsBLv1:
		case SweetsBase.SweetsType.SweetsBLv2:
		case SweetsBase.SweetsType.SweetsBLv3:
		case SweetsBase.SweetsType.MagnetSweets:
			return RunSceneController.MissionType.SweetsCandy;
		case SweetsBase.SweetsType.SweetsC:
			return RunSceneController.MissionType.SweetsCookie;
		case SweetsBase.SweetsType.SweetsDLv1:
		case SweetsBase.SweetsType.SweetsDLv2:
			return RunSceneController.MissionType.SweetsDonut;
		case SweetsBase.SweetsType.SweetsELv1:
		case SweetsBase.SweetsType.SweetsELv2:
		case SweetsBase.SweetsType.SweetsF:
			return RunSceneController.MissionType.SweetsCake;
		case SweetsBase.SweetsType.SweetsGLv1:
		case SweetsBase.SweetsType.SweetsGLv2:
		case SweetsBase.SweetsType.SweetsGLv3:
			return RunSceneController.MissionType.SweetsCottonCandy;
		case SweetsBase.SweetsType.SweetsHLv1:
		case SweetsBase.SweetsType.SweetsHLv2:
			return RunSceneController.MissionType.SweetsMacaron;
		case SweetsBase.SweetsType.CurryLv1:
		case SweetsBase.SweetsType.CurryLv2:
		case SweetsBase.SweetsType.CurryLv3:
			return RunSceneController.MissionType.Curry;
		case SweetsBase.SweetsType.MedalLv1:
		case SweetsBase.SweetsType.MedalLv2:
		case SweetsBase.SweetsType.MedalLv3:
		case SweetsBase.SweetsType.DropMedalLv1:
		case SweetsBase.SweetsType.DropMedalLv2:
		case SweetsBase.SweetsType.DropMedalLv3:
			return RunSceneController.MissionType.Medal;

		}
		return RunSceneController.MissionType.None;
	}

	/// <summary>
	/// Sorts an object name by case-sensitive substring tests, and the order of the tests decides
	/// the result: a name containing both "Medal" and "Sweets" resolves to Medal because Medal is
	/// tested first. A key that no branch returns for ends at None.
	/// </summary>
	public RunSceneController.MissionType GetMissionType(string key) {
		if (key.IndexOf("Curry") != -1) {
			return RunSceneController.MissionType.Curry;

		} else if (key.IndexOf("Medal") != -1) {
			return RunSceneController.MissionType.Medal;

		} else if (key.IndexOf("Broccoli") != -1) {
			return RunSceneController.MissionType.Broccoli;

		} else if (key.IndexOf("EggPlant") != -1) {
			return RunSceneController.MissionType.Eggplant;

		} else if (key.IndexOf("Tomato") != -1) {
			return RunSceneController.MissionType.Tomato;

		} else if (key.IndexOf("Pumpkin") != -1) {
			return RunSceneController.MissionType.Pumpkin;

		} else if (key.IndexOf("Cactus") != -1) {
			if (key.IndexOf("TallCactus") != -1) {
				return RunSceneController.MissionType.Cactus;
			} else if (key.IndexOf("NormalCactus") != -1) {
				return RunSceneController.MissionType.Cactus;
			}

		} else if (key.IndexOf("Enemy") != -1) {
			// "FlyingYellowEnemy" also contains "YellowEnemy", so it is caught here, and
			// "FlyingRedEnemy" is caught by the RedEnemy test. Every one of these six tests yields
			// EnemyPiment, so the order among them does not change the result.
			if (key.IndexOf("YellowEnemy") != -1) {
				return RunSceneController.MissionType.EnemyPiment;

			} else if (key.IndexOf("RedEnemy") != -1) {
				return RunSceneController.MissionType.EnemyPiment;

			} else if (key.IndexOf("FlyingYellowEnemy") != -1) {
				return RunSceneController.MissionType.EnemyPiment;

			} else if (key.IndexOf("FlyingRedEnemy") != -1) {
				return RunSceneController.MissionType.EnemyPiment;
			
			} else if (key.IndexOf("NormalEnemy") != -1) {
				return RunSceneController.MissionType.EnemyPiment;

			} else if (key.IndexOf("FlyingEnemy") != -1) {
				return RunSceneController.MissionType.EnemyPiment;
			
			} else if (key.IndexOf("TallEnemy") != -1) {
				return RunSceneController.MissionType.EnemyCarrot;

			} else if (key.IndexOf("Meteo") != -1) {
				return RunSceneController.MissionType.EnemyAll;
			} else if (key.IndexOf("KaizamuRobo") != -1) {
                return RunSceneController.MissionType.KaizamuRobo;
            } else if (key.IndexOf("Zombilibee") != -1) {
                return RunSceneController.MissionType.Zombilibee;
            } else if (key.IndexOf("Babambaban") != -1) {
                return RunSceneController.MissionType.Babambaban;
            } else if (key.IndexOf("BlackPanda") != -1) {
			    return RunSceneController.MissionType.BlackPanda;
            }

		} else {
			// Sweets names are checked only when no earlier family matched. MagnetSweets and
			// DropSweets come before the letter tests. Any other name containing "Sweets" that no
			// test picks out, e.g. "SweetsCLv1", falls to SweetsAll, except names containing
			// "SetBonus", which return None.
			if (key.IndexOf("Sweets") != -1) {
				if (key.IndexOf("MagnetSweets") != -1) {
					return RunSceneController.MissionType.SweetsCandy;
				} else if (key.IndexOf("DropSweets") != -1) {
					return RunSceneController.MissionType.SweetsChocobi;
				} else if (key.IndexOf("SweetsA") != -1) {
					return RunSceneController.MissionType.SweetsConfeito;
				} else if (key.IndexOf("SweetsB") != -1) {
					return RunSceneController.MissionType.SweetsCandy;
				} else if (key.IndexOf("SweetsC(") != -1) {
					return RunSceneController.MissionType.SweetsCookie;
				} else if (key.IndexOf("SweetsD") != -1) {
					return RunSceneController.MissionType.SweetsDonut;
				} else if (key.IndexOf("SweetsE") != -1) {
					return RunSceneController.MissionType.SweetsCake;
				} else if (key.IndexOf("SweetsF") != -1) {
					return RunSceneController.MissionType.SweetsCake;
				} else if (key.IndexOf("SweetsG") != -1) {
					return RunSceneController.MissionType.SweetsCottonCandy;
				} else if (key.IndexOf("SweetsH") != -1) {
					return RunSceneController.MissionType.SweetsMacaron;
				} else if (key.IndexOf("SetBonus") != -1) {
					return RunSceneController.MissionType.None;
				} else {
					return RunSceneController.MissionType.SweetsAll;		
				}
			} else if (key.IndexOf("Jump") != -1) {
				if (key.IndexOf("DoubleJump") != -1) {
					return RunSceneController.MissionType.DoubleJump;
				} else if (key.IndexOf("TripleJump") != -1) {
					return RunSceneController.MissionType.TripleJump;
				} else if (key.IndexOf("Jump") != -1) {
					return RunSceneController.MissionType.Jump;
				}
			}
		}
		return RunSceneController.MissionType.None;
	}

	/// <summary>
	/// Tests whether an object name counts toward a mission type: true on an exact category match,
	/// otherwise true when the name's category rolls up into a broader type. E.g. a key resolving
	/// to Tomato matches EnemyAll, while "SweetsCLv1", which resolves to SweetsAll, matches
	/// SweetsAll but not SweetsCookie.
	/// </summary>
	public bool IsEqualToMissionType(string key, RunSceneController.MissionType type)
	{
		RunSceneController.MissionType type_p = this.GetMissionType(key);
		if (type_p == type) {
			return true;
		}
		// Specific categories never match each other: a Cactus key tested against Tomato gives
		// false. Curry and Medal have no broader type, so their cases repeat the equality already
		// checked and return false here. Jump, score and other unlisted types fall through to
		// false.
		switch(type_p) {
		case RunSceneController.MissionType.EnemyAll:
		case RunSceneController.MissionType.EnemyPiment:
		case RunSceneController.MissionType.EnemyCarrot:
		case RunSceneController.MissionType.Cactus:
		case RunSceneController.MissionType.Broccoli:
		case RunSceneController.MissionType.Eggplant:
		case RunSceneController.MissionType.Tomato:
		case RunSceneController.MissionType.Pumpkin:
			return (type ==  RunSceneController.MissionType.EnemyAll);
		case RunSceneController.MissionType.SweetsAll:
		case RunSceneController.MissionType.SweetsConfeito:
		case RunSceneController.MissionType.SweetsCandy:
		case RunSceneController.MissionType.SweetsCookie:
		case RunSceneController.MissionType.SweetsDonut:
		case RunSceneController.MissionType.SweetsCake:
		case RunSceneController.MissionType.SweetsChocobi:
		case RunSceneController.MissionType.SweetsCottonCandy:
		case RunSceneController.MissionType.SweetsMacaron:
			return (type == RunSceneController.MissionType.SweetsAll);
		case RunSceneController.MissionType.Curry:
			return (type == RunSceneController.MissionType.Curry);
		case RunSceneController.MissionType.Medal:
			return (type == RunSceneController.MissionType.Medal);
		// Boss names roll up to EventBoss, but GetMissionType(string) returns these types only for
		// keys that also contain "Enemy", and it never returns EventBoss itself.
		case RunSceneController.MissionType.KaizamuRobo:
		case RunSceneController.MissionType.Zombilibee:
		case RunSceneController.MissionType.Babambaban:
		case RunSceneController.MissionType.EventBoss:
			return (type == RunSceneController.MissionType.EventBoss);
		}
		return false;
	}

}
