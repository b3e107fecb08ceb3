/*
 * Builds the run's ground as a ring of pooled group prefabs laid end to end. Awake reads the
 * GroupSettings sheets into Setting objects for the first stretch, each main level, each fire
 * level, the return from fire and an extra level. PreLoad must then be stepped until it returns 1;
 * this trims each Setting to its randomly chosen groups, loads their prefabs and allocates and
 * releases one instance of each through the pools. After that, SetFirstGroup, ExitedGroundPart,
 * the fire-mode methods and SetResurrectionGroup pick a weighted random prefab from
 * currentSettings and place it at the exiter of the group before it in currentGroups. Level
 * changes swap currentSettings and the thresholds for the next level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GroundController : MonoBehaviour
{
    /// <summary>
    /// Length of the currentGroups ring; Start reads it, so it must be set before then.
    /// </summary>
    public int maxGroups;
    /// <summary>
    /// Taken from the current Setting's baseVelocityX on each ChangeLevel, so in fire mode it
    /// follows the fire table, while GetBaseVelocityX always reads the main table.
    /// </summary>
    public float velocityX { get; private set; }
    public int nextScore { get; private set; }
    public int nextSweetsCount { get; private set; }
    public float nextMileage { get; private set; }
    /// <summary>
    /// Zero-based index into both mainGroupSettings and fireGroupSettings.
    /// </summary>
    public int level { get; private set; }
    public int progressCount { get; set; }
    public int progressCountMax { get; set; }

    /// <summary>
    /// Awake loads the asset at xlsDirectory/filePrefix followed by GroupSettings; with filePrefix
    /// Tutorial that is SettingsXLS/Game/TutorialGroupSettings, and the same prefix switches the
    /// Create methods to tutorial groups.
    /// </summary>
    public string xlsDirectory = "SettingsXLS/Game";
    public string filePrefix = string.Empty;

    public Transform playerTransform { get; set; }
    public Setting firstGroupSettings { get; set; }
    public Setting[] mainGroupSettings { get; set; }
    public Setting[] fireGroupSettings { get; set; }
    public Setting fromFireGroupSettings { get; set; }
    public Setting extraGroupSettings { get; set; }

    /// <summary>
    /// One candidate prefab for a Setting. prefabs stays null until GroupSelectionCoroutine loads
    /// it, weight feeds Util.RandomSelectIndex, and required groups are chosen before the others
    /// during preload.
    /// </summary>
    public class Group
    {
        public Group(string path, int weight, bool required)
        {
            this.prefabs = null;
            this.path = path;
            this.weight = weight;
            this.required = required;
        }

        public GameObject prefabs { get; set; }
        public string path { get; private set; }
        public int weight { get; set; }
        public bool required { get; private set; }
    }
    /// <summary>
    /// One sheet row plus its candidate groups. The need values of level n+1 are the thresholds for
    /// leaving level n, and requiredCount caps how many groups survive preload.
    /// </summary>
    public class Setting
    {
        public int needScore;
        public int needSweetsCount;
        public float needMileage;
        public float baseVelocityX;
        public int requiredCount;
        public List<Group> groups;
    }

    /// <summary>
    /// Table that RandomGroup draws from; switched by ChangeLevel and by the first,
    /// return-from-fire and resurrection methods.
    /// </summary>
    private Setting currentSettings;
    /// <summary>
    /// Ring of live group instances, indexed modulo maxGroups; null marks a free slot.
    /// </summary>
    private GameObject[] currentGroups;
    /// <summary>
    /// Slot of the group treated as current; the fire and resurrection methods read its position.
    /// </summary>
    private int currentIndex;
    /// <summary>
    /// Next slot to fill; in a full ring it holds the oldest group, which is removed before the
    /// slot is reused.
    /// </summary>
    private int appendIndex;
    private bool isFireMode;
    /// <summary>
    /// Index in currentSettings.groups of the last pick, so the same group is not drawn twice in a
    /// row. -1 means none, and it must be restored whenever currentSettings changes, because
    /// indexes belong to one list.
    /// </summary>
    private int recentlyGroupIndex = -1;
    /// <summary>
    /// frontend is the whole preload sequence stepped by PreLoad; backend is the sub-step it is
    /// currently draining.
    /// </summary>
    private IEnumerator<float> frontend;
    private IEnumerator<float> backend;

    /// <summary>
    /// The First, Main, Fire, FromFire and Extra sheets must all exist. A missing sheet makes Find
    /// return null, and the .list access then throws.
    /// </summary>
    private void Awake() {
        var path = string.Format("{0}/{1}GroupSettings", xlsDirectory, filePrefix);
        var xls = Resources.Load<GroupSettings>(path);
        firstGroupSettings = CreateFirstGroupSettings(xls);
        mainGroupSettings = CreateMainGroupSettings(xls);
        fireGroupSettings = CreateFireGroupSettings(xls);
        fromFireGroupSettings = CreateFromFireGroupSettings(xls);
        extraGroupSettings = CreateExtraGroupSettings(xls);
    }

    /// <summary>
    /// The ring is created here, so AddNewGroup and the fire methods need Start to have run.
    /// Registering lets other components find this controller through RefCache.
    /// </summary>
    private void Start() {
        this.currentGroups = new GameObject[this.maxGroups];

        RefCache.Set("GroundController", this);
    }

    /// <summary>
    /// Drops references and the RefCache entry so that no disabled controller is looked up.
    /// </summary>
    private void OnDisable() {
        this.playerTransform = null;
        this.currentSettings = null;
        this.currentGroups = null;
        this.firstGroupSettings = null;
        this.mainGroupSettings = null;
        this.fireGroupSettings = null;
        this.fromFireGroupSettings = null;
        this.extraGroupSettings = null;

        RefCache.Remove("GroundController");
    }

    /// <summary>
    /// Called repeatedly, one step per call, returning progress from 0 to 1. The first call creates
    /// the sequence. When it ends, the enumerator is disposed and cleared and 1 is returned, so a
    /// later call would start the whole preload over.
    /// </summary>
    public float PreLoad()
    {
        if (frontend == null) {
            frontend = PreLoadCoroutine();
        }

        if (frontend.MoveNext()) {
            return frontend.Current;
        }

        frontend.Dispose();
        frontend = null;
        return 1f;
    }

    /// <summary>
    /// Each exit adds one more group from the current table; once the ring holds anything,
    /// AddNewGroup takes its delayed path.
    /// </summary>
    public void ExitedGroundPart() {
        this.AddNewGroup(this.RandomGroup());
    }

    /// <summary>
    /// Never true on the last main level. Otherwise score and sweets must both reach their
    /// thresholds, or mileage alone suffices. With thresholds 1000, 20 and 500, a score of 1200
    /// with 10 sweets and mileage 300 stays false, while mileage 500 alone returns true.
    /// </summary>
    public bool IsLevelUp(long score, int sweetsCount, float mileage)
    {
        if (this.level >= this.mainGroupSettings.Length - 1) {
            return false;
        }
        return (score >= this.nextScore && sweetsCount >= this.nextSweetsCount) || mileage >= this.nextMileage;
    }

    /// <summary>
    /// Callers check IsLevelUp first; past the last index ChangeLevel would read outside
    /// mainGroupSettings.
    /// </summary>
    public void LevelUp()
    {
        ChangeLevel(this.level + 1);
    }

    /// <summary>
    /// Reads the main table even in fire mode, unlike velocityX.
    /// </summary>
    public float GetBaseVelocityX() {
        return this.mainGroupSettings[this.level].baseVelocityX;
    }

    /// <summary>
    /// The named coroutine is stopped first so that a pending append cannot write into the ring
    /// after it is cleared. The current group's position is kept with its x set 9 below the
    /// player's. The first group is placed at once because the ring is empty; the second goes
    /// through the 0.125 s delayed path, chained to the first group's exiter.
    /// </summary>
    public void StartFireMode() {
        this.StopCoroutine("AddNewGroupImpl");

        this.isFireMode = true;
        var position = this.currentGroups[this.currentIndex].transform.position;

        for (int i = maxGroups - 1; i >= 0; i--) {
            RemoveGroup(i);
        }
        this.currentIndex = 0;
        this.appendIndex = 0;

        // isFireMode is already true, so this selects fireGroupSettings at the same level and
        // resets recentlyGroupIndex.
        this.ChangeLevel(this.level);
        this.AddNewGroup(this.RandomGroup());
        position.x = playerTransform.position.x - 9.0f;
        this.currentGroups[this.currentIndex].transform.position = position;

        this.AddNewGroup(this.RandomGroup());
    }

    /// <summary>
    /// Mirrors StartFireMode, except the first group comes from fromFireGroupSettings. ChangeLevel,
    /// now seeing isFireMode false, switches back to the main table for the second group only.
    /// </summary>
    public void EndFireMode() {
        this.StopCoroutine("AddNewGroupImpl");

        this.isFireMode = false;
        var position = this.currentGroups[this.currentIndex].transform.position;

        for (int i = maxGroups - 1; i >= 0; i--) {
            RemoveGroup(i);
        }
        this.currentIndex = 0;
        this.appendIndex = 0;
        this.recentlyGroupIndex = -1;

        this.currentSettings = this.fromFireGroupSettings;
        this.AddNewGroup(this.RandomGroup());
        position.x = playerTransform.position.x - 9.0f;
        this.currentGroups[this.currentIndex].transform.position = position;

        this.ChangeLevel(this.level);
        this.AddNewGroup(this.RandomGroup());
    }

    /// <summary>
    /// Expects an empty ring so that the first group is placed at once. The first table supplies
    /// only that group, and level 0 supplies the next.
    /// </summary>
    public void SetFirstGroup() {
        this.recentlyGroupIndex = -1;
        this.currentSettings = this.firstGroupSettings;
        this.AddNewGroup(this.RandomGroup());
        this.ChangeLevel(0);
        this.AddNewGroup(this.RandomGroup());
    }

    /// <summary>
    /// Stops any pending append before emptying the slots, so nothing refills one; settings and
    /// level are left as they are.
    /// </summary>
    public void ClearGroups() {
        this.StopCoroutine("AddNewGroupImpl");

        for (int i = maxGroups - 1; i >= 0; i--) {
            if (this.currentGroups[i] != null) {
                this.currentGroups[i].SetActive(false);
                this.currentGroups[i] = null;
            }
        }
        this.currentIndex = 0;
        this.appendIndex = 0;
    }

    public void RefreshReference() {
        var playerController = RefCache.Get<PlayerController>("PlayerController");
        this.playerTransform = playerController.transform;
    }

    /// <summary>
    /// Slot 5 is the sixth level. Afterwards that level, and SetGroupWeight with lv 6, both use the
    /// extra table object.
    /// </summary>
    public void ExtraLoad() {
        this.mainGroupSettings[5] = this.extraGroupSettings;
    }

    /// <summary>
    /// Expects an emptied ring, for example after ClearGroups, so the first group is placed at once
    /// and can be moved to x 9 below the player's. Only then does ChangeLevel restore the level's
    /// table for the second group.
    /// </summary>
    public void SetResurrectionGroup() {
        this.recentlyGroupIndex = -1;
        this.currentSettings = this.fromFireGroupSettings;
        this.AddNewGroup(this.RandomGroup());

        var position = this.currentGroups[this.currentIndex].transform.position;
        position.x = playerTransform.position.x - 9.0f;
        this.currentGroups[this.currentIndex].transform.position = position;

        this.ChangeLevel(this.level);
        this.AddNewGroup(this.RandomGroup());
    }

    /// <summary>
    /// lv is one-based, so lv 1 edits mainGroupSettings[0]; any lv of 100 or more edits the extra
    /// table.
    /// </summary>
    public void SetGroupWeight(int lv, int groupIndex, int weight)
    {
        var settings = lv < 100 ? this.mainGroupSettings[lv - 1] : this.extraGroupSettings;
        SetGroupWeightImpl(settings, groupIndex, weight);
    }

    /// <summary>
    /// lv is one-based as in SetGroupWeight, with no extra case.
    /// </summary>
    public void SetFireGroupWeight(int lv, int groupIndex, int weight)
    {
        var settings = this.fireGroupSettings[lv - 1];
        SetGroupWeightImpl(settings, groupIndex, weight);
    }

    /// <summary>
    /// Maps groupIndex to a prefab name through the master-data list run_group_index, and unknown
    /// indexes are ignored. An existing group takes the new weight, including 0, which stops it
    /// being drawn. A missing group is added only for a positive weight, as a non-required group
    /// whose prefab is not yet loaded.
    /// </summary>
    private void SetGroupWeightImpl(Setting settings, int groupIndex, int weight)
    {
        var runGroupIndex = (RunGroupIndex)(GameData.masterData.GetList("run_group_index")
                .Find(d => ((RunGroupIndex)d).index == groupIndex));

        if (runGroupIndex == null) {
            return;
        }

        string path = string.Format("Prefabs/Groups/Game/{0}", runGroupIndex.name);
        var group = settings.groups.Find(g => g.path == path);
        if (group != null) {
            group.weight = weight;
        } else if (weight > 0) {
            settings.groups.Add(new Group(path, weight, false));
        }
    }

    /// <summary>
    /// Reads only the first row of the First sheet; its groups are fixed here rather than taken
    /// from the sheet.
    /// </summary>
    private Setting CreateFirstGroupSettings(GroupSettings xls) {
        const string key = "First";
        var paramList = xls.sheets.Find(s => s.name.Equals(key)).list;
        var settings = CreateSettings(paramList[0]);

        if (filePrefix.Equals("Tutorial")) {
            settings.groups.Add(new Group("Prefabs/Groups/Tutorial/TutorialGroup", 10, false));
        } else {
            settings.groups.Add(new Group("Prefabs/Groups/Game/Group00007", 10, false));
            settings.groups.Add(new Group("Prefabs/Groups/Game/Group00008", 10, false));
            settings.groups.Add(new Group("Prefabs/Groups/Game/Group00010", 10, false));
            settings.groups.Add(new Group("Prefabs/Groups/Game/Group00011", 10, false));
            settings.groups.Add(new Group("Prefabs/Groups/Game/Group00012", 10, false));
        }

        return settings;
    }

    /// <summary>
    /// One Setting per Main row. Outside the tutorial the lists start empty, and SetGroupWeight
    /// adds the groups.
    /// </summary>
    private Setting[] CreateMainGroupSettings(GroupSettings xls) {
        const string key = "Main";
        var paramList = xls.sheets.Find(s => s.name.Equals(key)).list;
        var settings = new Setting[paramList.Count];

        if (filePrefix.Equals("Tutorial")) {
            for (int i = 0; i < paramList.Count; i++) {
                settings[i] = CreateSettings(paramList[i]);
                settings[i].groups.Add(new Group("Prefabs/Groups/Tutorial/TutorialGroup", 10, false));
            }
        } else {
            for (int i = 0; i < paramList.Count; i++) {
                settings[i] = CreateSettings(paramList[i]);
            }
        }

        return settings;
    }

    /// <summary>
    /// Same as the main table but built from the Fire sheet, with the tutorial fever group.
    /// </summary>
    private Setting[] CreateFireGroupSettings(GroupSettings xls) {
        const string key = "Fire";
        var l = xls.sheets.Find(s => s.name.Equals(key)).list;
        var settings = new Setting[l.Count];

        if (filePrefix.Equals("Tutorial")) {
            for (int i = 0; i < l.Count; i++) {
                settings[i] = CreateSettings(l[i]);
                settings[i].groups.Add(new Group("Prefabs/Groups/Tutorial/TutorialFeverGroup", 10, false));
            }
        } else {
            for (int i = 0; i < l.Count; i++) {
                settings[i] = CreateSettings(l[i]);
            }
        }

        return settings;
    }

    /// <summary>
    /// Thresholds and speed come from the first FromFire row, and the table always holds the single
    /// group Group00009.
    /// </summary>
    private Setting CreateFromFireGroupSettings(GroupSettings xls) {
        const string key = "FromFire";
        var paramList = xls.sheets.Find(s => s.name.Equals(key)).list;
        var settings = CreateSettings(paramList[0]);
        settings.groups.Add(new Group("Prefabs/Groups/Game/Group00009", 10, false));
        return settings;
    }

    /// <summary>
    /// Copies the sixth Main row, so speed and thresholds match level index 5, and takes only
    /// requiredCount from the Extra sheet.
    /// </summary>
    private Setting CreateExtraGroupSettings(GroupSettings xls) {
        const string mainKey = "Main";
        var l = xls.sheets.Find(s => s.name.Equals(mainKey)).list;
        var settings = CreateSettings(l[5]);

        const string extraKey = "Extra";
        var l2 = xls.sheets.Find(s => s.name.Equals(extraKey)).list;
        settings.requiredCount = l2[0].requiredCount;

        if (filePrefix.Equals("Tutorial")) {
            settings.groups.Add(new Group("Prefabs/Groups/Game/Group00009", 10, false));
        }

        return settings;
    }

    /// <summary>
    /// Each Setting gets its own empty group list, so no two Settings share one.
    /// </summary>
    private Setting CreateSettings(GroupSettings.Param settings) {
        return new Setting {
            needScore = settings.needScore,
            needSweetsCount = settings.needSweetsCount,
            needMileage = settings.needMileage,
            baseVelocityX = settings.baseVelocityX,
            requiredCount = settings.requiredCount,
            groups = new List<Group>()
        };
    }

    private delegate bool Predicate(Group group);

    /// <summary>
    /// Returns a list parallel to groups, holding each group's weight where the predicate holds and
    /// 0 elsewhere, so index i still means groups[i].
    /// </summary>
    private List<int> SelectWeight(List<Group> groups, Predicate predicate) {
        var weights = new List<int>();

        for (int i = 0;i < groups.Count; ++i) {
            weights.Add(predicate(groups[i]) ? groups[i].weight : 0);
        }

        return weights;
    }

    private List<int> SelectWeight(List<Group> groups) {
        return SelectWeight(groups, g => true);
    }

    /// <summary>
    /// Trims settings.groups to at most requiredCount groups and loads each chosen prefab. Required
    /// groups are drawn first by weight, each at most once because its weight is then zeroed, and
    /// the remaining count is filled from the non-required groups. With requiredCount 3 and one
    /// required group, the result is that group plus two weighted draws from the rest. Each yield
    /// is the fraction chosen so far.
    /// </summary>
    private IEnumerator<float> GroupSelectionCoroutine(Setting settings)
    {
        var requiredCount = settings.requiredCount;
        var groups = settings.groups;
        var weights = SelectWeight(groups, g => g.required);
        var selections = new List<Group>();

        for (int i = 0; i < requiredCount; ++i)
        {
            int index = Util.RandomSelectIndex(weights);
            // A negative index ends this pass; the next pass then fills whatever count remains.
            if (index < 0) {
                break;
            }

            weights[index] = 0;
            var group = groups[index];
            group.prefabs = Resources.Load<GameObject>(group.path);

            selections.Add(group);

            yield return (float)selections.Count / requiredCount;
        }

        yield return (float)selections.Count / requiredCount;

        weights = SelectWeight(groups, g => !g.required);

        // Starting at selections.Count makes this pass fill only what the required pass left.
        for (int i = selections.Count; i < requiredCount; ++i)
        {
            int index = Util.RandomSelectIndex(weights);
            if (index < 0) {
                break;
            }

            weights[index] = 0;
            var group = groups[index];
            group.prefabs = Resources.Load<GameObject>(group.path);

            selections.Add(group);

            yield return (float)selections.Count / requiredCount;
        }

        yield return (float)selections.Count / requiredCount;

        // From here on the Setting holds only the chosen, loaded groups, and RandomGroup draws
        // from that list.
        settings.groups = selections;
        yield break;
    }

    /// <summary>
    /// Allocates one instance of every group from its pool and releases it again, four slots at a
    /// time. Slot i places its instance at y = i * 32. On the next pass that slot releases the old
    /// instance, counted as reserved, and takes the next group from the queue. The loop ends only
    /// after a full pass. With 5 groups, pass one allocates 4, pass two releases those 4 and
    /// allocates the fifth, and pass three releases it to reach 5.
    /// </summary>
    private IEnumerator<float> GroupReserveCoroutine(List<Group> groups)
    {
        int parallelCount = 4;
        var instances = new GameObject[parallelCount];
        var queue = new Queue<Group>(groups);
        int reservedCount = 0;
        int groupsCount = groups.Count;

        do
        {
            for (int i = 0; i < parallelCount; i++)
            {
                if (instances[i] != null)
                {
                    instances[i].transform.position = Vector3.zero;
                    PoolContainer.ReleaseToPrefabPools(instances[i]);
                    ++reservedCount;
                }

                if (queue.Count > 0)
                {
                    var group = queue.Dequeue();
                    instances[i] = PoolContainer.GetPool(group.prefabs).AllocateInstance();
                    var p = Vector3.zero;
                    p.y = i * 32.0f;
                    instances[i].transform.position = p;
                }
                else
                {
                    instances[i] = null;
                }

                yield return (float)reservedCount / groupsCount;
            }
        }
        while (reservedCount < groupsCount);

        yield return 1.0f;
        yield break;
    }

    /// <summary>
    /// Runs 15 selection steps, then 15 reserve steps. Each step counts as one unit out of 31, plus
    /// the sub-step's fraction, so the third main level at half done reports (3 + 0.5) / 31. The
    /// six-level loops need at least six Main and Fire rows.
    /// </summary>
    private IEnumerator<float> PreLoadCoroutine()
    {
        int progress = 0;

        backend = GroupSelectionCoroutine(firstGroupSettings);
        while (backend.MoveNext())
        {
            yield return (progress + backend.Current) / 31;
        }
        backend.Dispose();
        yield return (++progress) / 31f;

        for (int lv = 0; lv < 6; lv++)
        {
            backend = GroupSelectionCoroutine(mainGroupSettings[lv]);
            while (backend.MoveNext())
            {
                yield return (progress + backend.Current) / 31;
            }
            backend.Dispose();
            yield return (++progress) / 31f;
        }

        for (int lv = 0; lv < 6; lv++)
        {
            backend = GroupSelectionCoroutine(fireGroupSettings[lv]);
            while (backend.MoveNext())
            {
                yield return (progress + backend.Current) / 31;
            }
            backend.Dispose();
            yield return (++progress) / 31f;
        }

        backend = GroupSelectionCoroutine(fromFireGroupSettings);
        while (backend.MoveNext())
        {
            yield return (progress + backend.Current) / 31;
        }
        backend.Dispose();
        yield return (++progress) / 31f;

        backend = GroupSelectionCoroutine(extraGroupSettings);
        while (backend.MoveNext())
        {
            yield return (progress + backend.Current) / 31;
        }
        backend.Dispose();
        yield return (++progress) / 31f;

        backend = GroupReserveCoroutine(firstGroupSettings.groups);
        while (backend.MoveNext())
        {
            yield return (progress + backend.Current) / 31;
        }
        backend.Dispose();
        yield return (++progress) / 31f;

        for (int lv = 0; lv < 6; lv++)
        {
            backend = GroupReserveCoroutine(mainGroupSettings[lv].groups);
            while (backend.MoveNext())
            {
                yield return (progress + backend.Current) / 31;
            }
            backend.Dispose();
            yield return (++progress) / 31f;
        }

        for (int lv = 0; lv < 6; lv++)
        {
            backend = GroupReserveCoroutine(fireGroupSettings[lv].groups);
            while (backend.MoveNext())
            {
                yield return (progress + backend.Current) / 31;
            }
            backend.Dispose();
            yield return (++progress) / 31f;
        }

        backend = GroupReserveCoroutine(fromFireGroupSettings.groups);
        while (backend.MoveNext())
        {
            yield return (progress + backend.Current) / 31;
        }
        backend.Dispose();
        yield return (++progress) / 31f;

        backend = GroupReserveCoroutine(extraGroupSettings.groups);
        while (backend.MoveNext())
        {
            yield return (progress + backend.Current) / 31;
        }
        backend.Dispose();
        // The last reserve step adds no unit, and the final value stays below 1, so PreLoad's own
        // 1 marks completion.
        backend = null;
        yield return 0.9999f;
    }

    /// <summary>
    /// Resets recentlyGroupIndex because the new table's indexes are unrelated to the old one.
    /// fireGroupSettings is read at the same level, so it needs as many entries as the main table.
    /// At the last level the next thresholds become the maximum values.
    /// </summary>
    private void ChangeLevel(int level) {
        this.level = level;
        this.recentlyGroupIndex = -1;

        currentSettings = isFireMode ? fireGroupSettings[level] : mainGroupSettings[level];
        velocityX = currentSettings.baseVelocityX;

        if (level + 1 < mainGroupSettings.Length) { 
            this.nextScore = this.mainGroupSettings[level + 1].needScore;
            this.nextSweetsCount = this.mainGroupSettings[level + 1].needSweetsCount;
            this.nextMileage = this.mainGroupSettings[level + 1].needMileage;
        } else {
            this.nextScore = int.MaxValue;
            this.nextSweetsCount = int.MaxValue;
            this.nextMileage = float.MaxValue;
        }
    }

    /// <summary>
    /// Weighted pick from currentSettings. With more than one group, the last pick's weight is
    /// zeroed, so weights 10, 10, 10 become 10, 0, 10 after picking index 1. A single group can
    /// repeat, and null is returned when no index is chosen.
    /// </summary>
    private GameObject RandomGroup() {
        var weight = SelectWeight(this.currentSettings.groups);

        bool impleted = weight.Count > 1;
        if (impleted) {
            if (this.recentlyGroupIndex >= 0) {
                weight[this.recentlyGroupIndex] = 0;
            }
        }

        var index = Util.RandomSelectIndex(weight);
        if (index < 0) {
            return null;
        }

        if (impleted) {
            this.recentlyGroupIndex = index;
        }

        return this.currentSettings.groups[index].prefabs;
    }

    /// <summary>
    /// An empty ring is filled at once at appendIndex, which also becomes currentIndex. Otherwise
    /// the append goes through AddNewGroupImpl, started by name so that StopCoroutine with the same
    /// name can cancel it.
    /// </summary>
    private void AddNewGroup(GameObject nextGroup) {
        if (System.Array.TrueForAll(this.currentGroups, g => g == null)) {
            this.AppendGroup(nextGroup, this.appendIndex);
            this.currentIndex = this.appendIndex;
            this.appendIndex = (this.appendIndex += 1) % maxGroups;
        } else {
            this.StartCoroutine("AddNewGroupImpl", nextGroup);
        }
    }

    private System.Collections.IEnumerator AddNewGroupImpl(GameObject nextGroup) {
        // The slot about to be refilled is emptied first, and the new group goes back into that
        // same slot after a 0.125 s wait.
        int index = this.appendIndex;
        this.RemoveGroup(index);

        // currentIndex moves on before the wait, but only onto a slot that is already filled.
        int nextIndex = (index + 1) % maxGroups;
        if (this.currentGroups[nextIndex] != null) {
            this.currentIndex = nextIndex;
        }

        yield return new WaitForSeconds(0.125f);
        this.AppendGroup(nextGroup, index);
        this.appendIndex = (this.appendIndex += 1) % maxGroups;
    }

    /// <summary>
    /// Ring predecessor, so 0 wraps to maxGroups - 1.
    /// </summary>
    private int GetPreviousGroupIndex(int index) {
        return index == 0 ? maxGroups - 1 : index - 1;
    }

    /// <summary>
    /// Takes an instance from the prefab's pool and moves it to the exiter of the group in the
    /// previous slot, so parts join end to end; with no predecessor the instance keeps its pooled
    /// position.
    /// </summary>
    private void AppendGroup(GameObject nextGroup, int index) {
        var group = PoolContainer.GetPool(nextGroup).AllocateInstance();

        var previousIndex = GetPreviousGroupIndex(index);
        if (this.currentGroups[previousIndex] != null) {
            var component = this.currentGroups[previousIndex].GetComponent<GroundPartController>();
            group.transform.position = component.exiter.transform.position;
        }

        this.currentGroups[index] = group;
    }
    /// <summary>
    /// Deactivates the group and frees the slot; an empty slot is left alone.
    /// </summary>
    private void RemoveGroup(int index) {
        if (this.currentGroups[index] == null) {
            return;
        }

        this.currentGroups[index].SetActive(false);
        this.currentGroups[index] = null;
    }
}
