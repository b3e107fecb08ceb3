/*
 * Holds one active mission variant and forwards every public call to it. Initialize picks the
 * variant from the mission kind number in a server response and stores that response into the user
 * data first. It falls back to a variant with no kind-specific behavior when the response is null
 * or the kind is unknown. The public methods all go through the mission field, so Initialize must
 * run before any of them. Each variant decides which dialog prefab to open, how many missions
 * remain and whether a follow-up notice should show.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissionController
{
    /// <summary>
    /// 有効なミッション種別
    /// </summary>
    public enum MissionKind
    {
        /// <summary>
        /// These numbers are the integers sent under the mission kind key, and Initialize casts the
        /// parsed value straight to this enum.
        /// </summary>
        None = 0, // なし
        Weekly = 1, // 週間
        Event = 2, // 期間限定
        Daily = 3, // デイリー
    }

    /// <summary>
    /// Set only from a non-null response. It keeps whatever number was parsed, even when no variant
    /// matches and the no-mission variant is used.
    /// </summary>
    public MissionKind enableMissionKind { get; private set; }
    MissionBase mission;

    /// <summary>
    /// Defaults are no notice dialog (null), zero remaining and no notice pending. Each variant
    /// overrides only what it supports.
    /// </summary>
    abstract class MissionBase
    {
        public abstract MissionKind CurrentMissionKind();

        public virtual void OpenMissionModal(GameObject parent) { }
        public virtual GameObject OpenMissionNotice(GameObject parent) { return null; }
        public virtual int MissionFeedCount() { return 0; }
        public virtual bool IsNextMissionModal() { return false; }
    }

    class MissionNone : MissionBase
    {
        public override MissionKind CurrentMissionKind()
        {
            return MissionKind.None;
        }

        public override void OpenMissionModal(GameObject parent)
        {
            DialogController.Open(parent, "Mission/Mission");
        }

        public override int MissionFeedCount()
        {
            return 0;
        }
    }

    class Mission : MissionBase
    {
        private bool missionNotice;
        /// <summary>
        /// The notice flag is true only when the response has the notice key with value 1. Without
        /// the key it stays false.
        /// </summary>
        public Mission(Dictionary<string, object> response__)
        {
            if (response__.ContainsKey(Api.Key.MissionNotice))
            {
                missionNotice = response__[Api.Key.MissionNotice].ToInt() == 1 ? true : false;
            }
        }

        public override MissionKind CurrentMissionKind()
        {
            return MissionKind.Weekly;
        }

        public override void OpenMissionModal(GameObject parent)
        {
            DialogController.Open(parent, "Mission/Mission");
        }

        public override GameObject OpenMissionNotice(GameObject parent)
        {
            return DialogController.Open(parent, "Mission/NextMission");
        }

        /// <summary>
        /// Remaining count is the mission list size minus the current mission value, e.g. 7
        /// missions with a value of 5 gives 2.
        /// </summary>
        public override int MissionFeedCount()
        {
            var missionList = GameData.userData.GetMissionList();
            int total = missionList.Count;
            int compleated = GameData.userData.GetCurrentMission();
            int count = total - compleated;
            return count;

        }

        public override bool IsNextMissionModal()
        {
            return missionNotice ? true : false;
        }
    }

    class EventMission : MissionBase
    {
        /// <summary>
        /// Reads nothing from the response. Its remaining count comes from the event mission data
        /// that Initialize stores before building it.
        /// </summary>
        public EventMission(Dictionary<string, object> response__)
        {

        }

        public override MissionKind CurrentMissionKind()
        {
            return MissionKind.Event;
        }

        public override void OpenMissionModal(GameObject parent)
        {
            DialogController.Open(parent, "EventMission/EventMissionTop2");
        }

        public override int MissionFeedCount()
        {
            return GameData.userData.eventMissionData.GetMissionFeed();
        }
    }

    class DailyMission : MissionBase
    {
        private bool missionNotice;
        public DailyMission(Dictionary<string, object> response__)
        {
            if (response__.ContainsKey(Api.Key.MissionNotice))
            {
                missionNotice = response__[Api.Key.MissionNotice].ToInt() == 1 ? true : false;
            }
        }

        public override MissionKind CurrentMissionKind()
        {
            return MissionKind.Daily;
        }

        public override void OpenMissionModal(GameObject parent)
        {
            DialogController.Open(parent, "DailyMission/DailyMission");

        }

        /// <summary>
        /// Counts the entries of the stored mission list for which is_cleared is not "1", e.g.
        /// entries with 1, 0, 0 give 2. The stored value must be a dictionary of dictionaries or
        /// the casts throw.
        /// </summary>
        public override int MissionFeedCount()
        {
            var response = (Dictionary<string, object>)GameData.userData.additionalStore[Api.Key.MissionList];
            var count = 0;

            foreach (var pair in response)
            {
                var mission = (Dictionary<string, object>)pair.Value;
                if (mission.IsMatch("is_cleared", v => v.ToString() != "1")) { count++; }
            }

            return count;
        }

        public override GameObject OpenMissionNotice(GameObject parent)
        {
            return DialogController.Open(parent, "DailyMission/DailyNextMission");
        }

        public override bool IsNextMissionModal()
        {
            return missionNotice ? true : false;
        }
    }

    /// <summary>
    /// ミッション初期化（nullだとミッションなし）
    /// </summary>
    public void Initialize()
    {
        Initialize(null);
    }

    /// <summary>
    /// ミッション初期化
    /// </summary>
    /// <param name="response">レスポンス</param>
    public void Initialize(Dictionary<string, object> response)
    {
        // A null response, as from the parameterless overload, leaves enableMissionKind as it was
        // and selects the no-mission variant.
        if (response == null)
        {
            mission = new MissionNone();
        }
        else
        {
            // The kind key must be present and parse as an integer, or this throws before mission
            // is replaced. User data is written before each variant is built so their later reads
            // see the new response.
            enableMissionKind = (MissionKind)int.Parse(response[Api.Key.MissionKind].ToString());
            switch (enableMissionKind)
            {
                case MissionKind.Event:
                    GameData.userData.SetEventMissionInfo(response);
                    mission = new EventMission(response);
                    break;
                case MissionKind.Daily:
                    GameData.userData.SetDailyMissionInfo(response);
                    mission = new DailyMission(response);
                    break;
                case MissionKind.Weekly:
                    GameData.userData.SetMissionInfo(response);
                    mission = new Mission(response);
                    break;
                // Any unlisted number, including 0, lands here.
                default:
                    mission = new MissionNone();
                    break;
            }
        }
    }

    /// <summary>
    /// ミッションが開かれたとき
    /// </summary>
    /// <param name="go">ミッションモーダルを表示するViewBaseのGameObject。</param>
    public void OpenMissionModal(GameObject go)
    {
        mission.OpenMissionModal(go);
    }

    /// <summary>
    /// ミッションのお知らせモーダル表示
    /// </summary>
    /// <param name="go">ミッションモーダルを表示するViewBaseのGameObject。</param>
    public GameObject OpenMissionNotice(GameObject go)
    {
        return mission.OpenMissionNotice(go);
    }

    /// <summary>
    /// 未達成ミッション数を返す。
    /// </summary>
    /// <returns></returns>
    public int MissionFeedCount()
    {
        return mission.MissionFeedCount();
    }

    /// <summary>
    /// ミッションのお知らせモーダルを表示するかを返す。
    /// </summary>
    /// <returns><c>true</c>, if next mission modal was ised, <c>false</c> otherwise.</returns>
    public bool IsNextMissionModal()
    {
        return mission.IsNextMissionModal();
    }

    /// <summary>
    /// 指定したミッション種別が有効になっているかを返す。
    /// </summary>
    public bool IsEnableMission(MissionKind missionKind)
    {
        // Compares the variant's own kind, not enableMissionKind, so an unknown kind number counts
        // as None.
        return mission.CurrentMissionKind() == missionKind;
    }
}
