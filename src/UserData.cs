/*
 * Keeps the login result in `store` and checks that data against an MD5 hex hash saved in
 * PlayerPrefs under "Store". Scalar values are read by casting to string and parsing. The card,
 * item, character and adult character arrays are kept as lists of dictionaries. The constructor,
 * Set and SetListValue recompute and save that hash after each write, and Set drops its write when
 * the current hash no longer matches the saved one. Friend, ranking, mission and seat data go into
 * `additionalStore`, which is never hashed. GetHP works out regenerated HP from the stored HP and
 * last heal time, then writes both back through Set.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class UserData {
    public enum MissionKind
    {
        None = 0,
        Normal = 1,  // ノーマルミッション
        Event = 2,    // イベントミッション
    }

    /// <summary>
    /// Holds the login result; the getters cast each value to string before parsing, so they expect
    /// the string form that Set writes.
    /// </summary>
    Dictionary<string, object> store = new Dictionary<string, object>();
    /// <summary>
    /// Filled only by the Set*Info and friend-list methods; it is left out of the hash, so changes
    /// here never affect ValidationStore.
    /// </summary>
    public Dictionary<string, object> additionalStore = new Dictionary<string, object>();
    /// <summary>
    /// HP cap used by CulcHP, SubHP and SetFullHP; one HP is regained for each full healInterval of
    /// elapsed Util.CurrentTime units.
    /// </summary>
    public readonly int maxHp = 5;
    public readonly int healInterval = 900;
    /// <summary>
    /// Becomes true only inside SetEventMissionInfo; no shown code sets it back to false.
    /// </summary>
    private bool isEventMission = false;
    public EventMissionData eventMissionData;
    /// <summary>
    /// Becomes true only inside SetDailyMissionInfo when the mission kind is 3.
    /// </summary>
    private bool isDailyMission = false;

    /// <summary>
    /// 次回回復までの残り時間
    /// </summary>
    public int nextHealTimeRemain { get; private set; }

    /// <summary>
    /// データの初期化を行う
    /// </summary>
    /// <param name='apiResult'>
    /// ログインで取れたデータ
    /// </param>
    public UserData(Dictionary<string, object> apiResult) {
        // JSONデータで返ってくる配列はList<object>型になっているので、
        // 扱いやすくする為Dictionaryに変換
        apiResult["card"] = CastArrObjToDictionary((List<object>)apiResult["card"]);
        // Each of these keys must be present and hold a List<object>; a missing key throws
        // KeyNotFoundException, and any element that is not a Dictionary<string, object> throws
        // InvalidCastException inside ConvertAll.
        apiResult["item"] = CastArrObjToDictionary((List<object>)apiResult["item"]);
        apiResult["character"] = CastArrObjToDictionary((List<object>)apiResult["character"]);
                            // AdultCharacter is optional in the login result. When it is absent, an
                            // empty list is stored.
                            if(apiResult.ContainsKey(Api.Key.AdultCharacter))
                            {
                                apiResult[Api.Key.AdultCharacter] = CastArrObjToDictionary((List<object>)apiResult[Api.Key.AdultCharacter]);
                            }
                            else
                            {
                                // Storing the same list type that GetList casts to means
                                // GetList(AdultCharacter) returns an empty list rather than null.
                                apiResult[Api.Key.AdultCharacter] = new List<Dictionary<string, object>>();
                            }

        // （API通信の度に書き換えられるため）参照渡しで渡っているUserDataオブジェクトを書き換えている。
        // そのため apiResult に参照渡しすると書き換えるデータを取得する為だけに
        // 通信する必要がある。そのため、apiResult には新規Dictionaryを生成して渡すこと！
        store = apiResult;

        // 暗号化
        UpdateStoreHashString();
    }

    /// <summary>
    /// Direct cast with no fallback: a missing key throws KeyNotFoundException.
    /// </summary>
    public string GetString(Api.DataKey key) {
        return (string)store[key];
    }

    /// <summary>
    /// bool.Parse accepts only "True" or "False" in any letter case; a value stored as "1" throws
    /// FormatException.
    /// </summary>
    public bool GetBool(Api.DataKey key) {
        return bool.Parse((string)store[key]);
    }

    /// <summary>
    /// Works only on values that were stored as numeric strings; anything else throws
    /// FormatException, and a missing key throws KeyNotFoundException.
    /// </summary>
    public int GetInt(Api.DataKey key) {
        return int.Parse((string)store[key]);
    }

    public long GetLong(Api.DataKey key) {
        return long.Parse((string)store[key]);
    }

    /// <summary>
    /// float.Parse and double.Parse use the current culture, so the decimal separator they accept
    /// depends on the device locale.
    /// </summary>
    public float GetFloat(Api.DataKey key) {
        return float.Parse((string)store[key]);
    }

    public double GetDouble(Api.DataKey key) {
        return double.Parse((string)store[key]);
    }

    /// <summary>
    /// When no hash is saved or the hash no longer matches, the write is silently skipped.
    /// Otherwise value is stored as its ToString form (5 becomes "5"), and the hash is refreshed so
    /// that the next Set passes validation.
    /// </summary>
    public void Set(Api.DataKey key, object value) {
        // 値の改竄を検証
        if (!ValidationStore()) return;
        // 保存
        store[key] = value.ToString();
        // 暗号化
        UpdateStoreHashString();
    }

    /// <summary>
    /// 現在のHPを返す。
    /// 回数制限になる前に呼び出すこと!!
    /// </summary>
    public int GetHP() {
        // Because CulcHP writes the recalculated HP and heal time back through Set, calling GetHP
        // changes the stored data and also refreshes nextHealTimeRemain.
        int _hp = int.Parse((string)store[Api.Key.HP]);
        int _lastHealTime = int.Parse((string)store[Api.Key.LastHealTime]);
        return CulcHP(_hp, _lastHealTime);
    }

    /// <summary>
    /// HPを1下げる
    /// ゲーム開始時に呼び出すこと
    /// </summary>
    public bool SubHP() {
        // GetHP applies regeneration before the decrement. For example, stored HP 2 with one
        // interval elapsed becomes 3, and then 2 is stored. LastHealTime was already moved forward
        // by CulcHP.
        int _hp = GetHP();
        if (_hp <= 0) return false;
        Set(Api.Key.HP, _hp - 1);
        return true;
    }

    /// <summary>
    /// ゲーム終了時は呼び出さない
    /// </summary>
    public bool SetFullHP() {
        // Returns false without writing when HP is already at maxHp. Otherwise it stores maxHp and
        // sets the last heal time to now.
        int _hp = GetHP();
        if (_hp >= maxHp) return false;
        Set(Api.Key.HP, maxHp);
        int _healTime = Util.CurrentTime();
        Set(Api.Key.LastHealTime, _healTime);
        return true;
    }

    /// <summary>
    /// 現在のHP状態を算出し結果を返す
    /// </summary>
    /// <param name='hp'>
    /// 保持しているHP
    /// </param>
    /// <param name='lastHealTime'>
    /// 更新時刻
    /// </param>
    private int CulcHP(int hp, int lastHealTime) {
        // Example: hp 2, lastHealTime 1000, now 3000 gives 2000 elapsed; 2000 / 900 = 2 healed, so
        // HP becomes 4. The last heal time becomes 1000 + 1800 = 2800, and nextHealTimeRemain
        // becomes 900 - (3000 - 2800) = 700.
        int _currentTime = Util.CurrentTime();

        // ユーザ書き換え防止
        int _timeRemain = _currentTime - lastHealTime;
        // A stored time later than now returns the stored HP with no writes, and
        // nextHealTimeRemain keeps its previous value.
        if (_timeRemain < 0) {
            return hp;
        }

        // 回復済みのHP量
        int _healedHP = 0;

        // 回数制限の場合は前回保存時からの回復量を計算
        if (hp < maxHp) {
            // 経過時間から回復できる回数を取得
            _healedHP = Mathf.FloorToInt(_timeRemain / healInterval);
            // 最大回復数に達したら未満になるように調整
            if (_healedHP + hp > maxHp)
                _healedHP = maxHp - hp;
        }
        // 最終HP
        int _currentHP = _healedHP + hp;

        // 最大回復数になっていたら現在の時刻を、それ以外は回復した分を足したラストタイムの記録時刻。
        int _updateLastHealTime = _currentHP >= maxHp ? _currentTime : lastHealTime + (_healedHP * healInterval);
        // 次回回復までの推定時間。最大回復数になっていたら強制的に0に。
        nextHealTimeRemain = _currentHP >= maxHp ? 0 : healInterval - (_currentTime - _updateLastHealTime);
        // 推定値で保存
        Set(Api.Key.HP, _currentHP);
        // Each Set re-validates the hash. If validation fails, these writes are dropped, but the
        // computed HP is still returned.
        Set(Api.Key.LastHealTime, _updateLastHealTime);
        return _currentHP;
    }

    public bool HasKey(Api.DataKey key) {
        return store.ContainsKey(key);
    }

    /// <summary>
    /// SelectテーブルのIDを指定して目的の型、キーの値を返す
    /// </summary>
    public Type GetSelectKeyValue<Type>(Api.DataKey key, string id, string target_key) {
        // The id is parsed and used as a list index, not matched against any field. The key must
        // be one of the four list keys, because GetList returns null for any other key.
        int _id = id.ToInt();
        var _store = GetList(key);
        if (_store.Count <= _id) return default(Type);
        // A negative id passes the Count check but makes this indexer throw
        // ArgumentOutOfRangeException.
        var d = _store[_id];
        // 指定keyがなかったらnullを返す
        if (!d.ContainsKey(target_key)) return default(Type);

        // This is an unboxing or reference cast, so Type must match the stored runtime type
        // exactly; for example, a boxed long cannot be read as int.
        return (Type)d[target_key];
    }

    /// <summary>
    /// object[] を Dictionary[] に変換
    /// </summary>
    private List<Dictionary<string, object>> CastArrObjToDictionary (List<object> obj) {
        // Casts every element and throws InvalidCastException on the first element that is not a
        // Dictionary<string, object>.
        return obj.ConvertAll((o) => (Dictionary<string, object>)o);
    }

    /// <summary>
    /// Key が配列なら value 値を返す
    /// </summary>
    public List<Dictionary<string, object>> GetList (Api.DataKey key) {
        // Only these four keys hold lists in `store`; any other key returns null rather than
        // throwing.
        if(key == Api.Key.Character || key == Api.Key.Item || key == Api.Key.Card || key== Api.Key.AdultCharacter)
        {
            return store[key] as List<Dictionary<string, object>>;
        }
        return null;
    }

    /// <summary>
    /// Key が配列で value 値配列から primaryKey でマッチした物を返す
    /// </summary>
    public Dictionary<string, object> GetListValue (Api.DataKey key, string primaryKey, string value) {
        // Returns the first element whose primaryKey value matches as a string (so 5 matches "5"),
        // or null. An element missing primaryKey throws KeyNotFoundException.
        var array = GetList(key);
        if (array != null) {
            // 引数で与えたprimaryKeyに該当する値を取得する
            return array.Find((Dictionary<string, object> d) => d[primaryKey].ToString() == value);
        }
        return null;
    }

    /// <summary>
    /// Key配列のうち primaryKey でマッチする値を指定する
    /// </summary>
    public void SetListValue (Api.DataKey key, Dictionary<string, object> value, string primaryKey) {
        // Replaces the first element whose primaryKey matches as a string, or appends value when
        // none matches. Unlike Set, it does not call ValidationStore before writing, but it does
        // rehash afterwards.
        var array = GetList(key);
        if (array == null) return;
        // 配列の中から探す
        for (int i = 0; i < array.Count; i++) {
            if(!array[i].ContainsKey(primaryKey)) continue;
            // 探していた要素が見つかったら
            var target = array[i][primaryKey];
            // value must contain primaryKey; otherwise this throws as soon as an element with that
            // key is reached.
            var input  = value[primaryKey];
            if (target.ToString() == input.ToString()) {
                // 配列の同じ位置に保存して終了
                array[i] = value;
                // GetList returned the stored list itself, so the change has already happened in
                // place; this assignment stores that same list object.
                store[key] = array;
                UpdateStoreHashString();
                return;
            }
        }
        // 見つからなかった場合末尾に追加
        array.Add(value);
        store[key] = array;
        UpdateStoreHashString();
    }

    /// <summary>
    /// Key配列のうち primaryKey でマッチする値を指定する(２重キー)
    /// </summary>
    public void SetListValue (Api.DataKey key, Dictionary<string, object> value, string primaryKey, string primaryKey2) {
        // Both keys must match as strings. Elements are skipped only when they lack primaryKey, so
        // an element that has primaryKey but lacks primaryKey2 throws.
        var array = GetList(key);
        if (array == null) return;
        // 配列の中から探す
        for (int i = 0; i < array.Count; i++) {
            if(!array[i].ContainsKey(primaryKey)) continue;
            // 探していた要素が見つかったら
            var target  = array[i];
            var input   = value;
            if (target[primaryKey].ToString() == input[primaryKey].ToString()
                && target[primaryKey2].ToString() == input[primaryKey2].ToString()
                ) {
                // 配列の同じ位置に保存して終了
                array[i] = value;
                store[key] = array;
                UpdateStoreHashString();
                return;
            }
        }
        // 見つからなかった場合末尾に追加
        array.Add(value);
        store[key] = array;
        UpdateStoreHashString();
    }

    /// <summary>
    /// フレンド関連情報をセットする(apiResult には "friend_info" が含まれているものを渡す)
    /// </summary>
    public void SetFriendInfo(Dictionary<string, object> apiResult) {
        // The Friend, Send and Receive keys are all required. FriendMax falls back to 15 when the
        // response omits it.
        additionalStore[Api.Key.Friend] = CastArrObjToDictionaryToListFriend((List<object>)apiResult[Api.Key.Friend]);
        additionalStore[Api.Key.Send] = CastArrObjToDictionaryToListFriend((List<object>)apiResult[Api.Key.Send]);
        additionalStore[Api.Key.Receive] = CastArrObjToDictionaryToListFriend((List<object>)apiResult[Api.Key.Receive]);
        additionalStore[Api.Key.FriendMax] = 15; //最大値：サーバーで持っていた値
        if(apiResult.ContainsKey(Api.Key.FriendMax))
            additionalStore[Api.Key.FriendMax] = apiResult[Api.Key.FriendMax];
    }

    /// <summary>
    /// Keeps only entries that have a non-null "player_id"; entries without one are dropped before
    /// they are stored.
    /// </summary>
    private List<Dictionary<string, object>> CastArrObjToDictionaryToListFriend(List<object> obj) {
        var objs = CastArrObjToDictionary(obj);
        List<Dictionary<string, object>> returnObjects = new List<Dictionary<string, object>>();
        foreach(var o in objs) {
            if(o.ContainsKey("player_id") && o["player_id"] != null) {
                returnObjects.Add(o);
            }
        }
        return returnObjects;
    }

    /// <summary>
    /// フレンド(Api.DataKey.Friend), 送ったリクエスト(Send), 受けたリクエスト(Receive)を取得
    /// </summary>
    public List<Dictionary<string, object>> GetFriendList(Api.DataKey key) {
        // Callers always get a list: the stored one for the three friend keys, or a fresh empty
        // list otherwise.
        if(key == Api.Key.Friend || key == Api.Key.Send || key == Api.Key.Receive) {
            if(additionalStore.ContainsKey(key))
                return additionalStore[key] as List<Dictionary<string, object>>;
        }
        return new List<Dictionary<string, object>>();
    }
    /// <summary>
    /// The fallback of 15 matches the default that SetFriendInfo writes.
    /// </summary>
    public int GetFriendMax()
    {
        if(additionalStore.ContainsKey(Api.Key.FriendMax))
        {
            return int.Parse(additionalStore[Api.Key.FriendMax].ToString());
        }
        return 15;
    }

    /// <summary>
    /// Key配列から primaryKey でマッチする値を取得
    /// </summary>
    public Dictionary<string, object> GetFriend(Api.DataKey key, Dictionary<string, object> value, string primaryKey) {
        // Returns the first entry whose primaryKey value equals value's as a string, or null when
        // none does.
        var array = GetFriendList(key);
        if (array == null) return null;
        // 配列の中から探す
        for (int i = 0; i < array.Count; i++) {
            if(!array[i].ContainsKey(primaryKey)) continue;
            // 探していた要素が見つかったら
            var target = array[i][primaryKey];
            var input  = value[primaryKey];
            if (target.ToString() == input.ToString()) {
                return array[i];
            }
        }
        return null;
    }

    /// <summary>
    /// フレンドリストの情報を更新する
    /// </summary>
    public void SetFriendListValue(Api.DataKey key, Dictionary<string, object> value, string primaryKey) {
        // When the key is not stored yet, GetFriendList returns a new empty list; appending to it
        // and storing it here creates the entry.
        var array = GetFriendList(key);
        if (array == null) return;
        // 配列の中から探す
        for (int i = 0; i < array.Count; i++) {
            if(!array[i].ContainsKey(primaryKey)) continue;
            // 探していた要素が見つかったら
            var target = array[i][primaryKey];
            var input  = value[primaryKey];
            if (target.ToString() == input.ToString()) {
                array[i] = value;
                additionalStore[key] = array;
                return;
            }
        }
        // 見つからなかった場合末尾に追加
        array.Add(value);
        additionalStore[key] = array;
    }

    /// <summary>
    /// Key配列から指定したオブジェクトを削除
    /// </summary>
    public void RemoveFriendListValue(Api.DataKey key, Dictionary<string, object> value, string primaryKey) {
        // Removes entries whose primaryKey value matches value's as a string, then stores the list
        // back under key.
        var array = GetFriendList(key);
        if (array == null) return;
        // 配列の中から探す
        for (int i = 0; i < array.Count; i++) {
            if(!array[i].ContainsKey(primaryKey)) continue;
            // 探していた要素が見つかったら
            var target = array[i][primaryKey];
            var input  = value[primaryKey];
            if (target.ToString() == input.ToString()) {
                array.Remove(array[i]);
            }
        }

        additionalStore[key] = array;
    }

    /// <summary>
    /// ランキング情報をセットする
    /// </summary>
    public void SetRankingInfo(Dictionary<string, object> apiResult) {
        // With no ranking in the response, an empty list is stored, so GetRankingList(Ranking)
        // still returns a list.
        if(apiResult.ContainsKey(Api.Key.Ranking))
            additionalStore[Api.Key.Ranking] = MakeRankingData((Dictionary<string, object>)apiResult[Api.Key.Ranking]);
        else
            additionalStore[Api.Key.Ranking] = new List<Dictionary<string, object>>();
        if(apiResult.ContainsKey(Api.Key.RankingResult))
            additionalStore[Api.Key.RankingResult] = apiResult[Api.Key.RankingResult];
        if(apiResult.ContainsKey(Api.Key.RankingStatus))
            additionalStore[Api.Key.RankingStatus] = apiResult[Api.Key.RankingStatus];
    }

    /// <summary>
    /// 順位が上がった場合、自分と抜いた相手の前後のランキング情報を返す
    /// </summary>
    public Dictionary<string, Dictionary<string, object>> RankingBeforeAfter(Dictionary<string, object> rankingDetail) {
        // All four entries start as empty dictionaries and are replaced only when the user appears
        // in both the stored and the new ranking, someone follows the user in the new list, and
        // the user's rank number went down.
        var result = new Dictionary<string, Dictionary<string, object>>() {
            { "rankingBefore", new Dictionary<string, object>() },
            { "rankingOtherBefore", new Dictionary<string, object>() },
            { "rankingAfter", new Dictionary<string, object>() },
            { "rankingAfterNext", new Dictionary<string, object>() },
        };
        var beforeList = GetRankingList(Api.Key.Ranking);
        // The UserID key must be present in `store`, otherwise this throws KeyNotFoundException.
        string userID = GetString(Api.Key.UserID);
        var myBefore = beforeList.Find((Dictionary<string, object> s) => s["user_id"].ToString() == userID);
        if (myBefore != null) {
            var afterList = MakeRankingData((Dictionary<string, object>)rankingDetail["ranking"]);
            bool found = false;
            Dictionary<string, object> myAfter = null;
            Dictionary<string, object> rankingAfterNext = null;
            // 自分の次の順位のユーザーを探す
            foreach (var r in afterList) {
                if (r["user_id"].ToString() == userID) {
                    myAfter = r;
                    found = true;
                    continue;
                }
                if (found) {
                    rankingAfterNext = r;
                    break;
                }
            }
            if (rankingAfterNext != null) {
                // otherBefore can be null when that user was not in the stored ranking, and null
                // is then placed in the result.
                var otherBefore = beforeList.Find((Dictionary<string, object> s) => s["user_id"].ToString() == rankingAfterNext["user_id"].ToString());
                // A smaller rank number means a higher place; for example, rank 10 before and rank
                // 7 after passes this check.
                if (myAfter != null && int.Parse(myAfter["rank"].ToString()) < int.Parse(myBefore["rank"].ToString())) {
                    result["rankingBefore"] = myBefore;
                    result["rankingOtherBefore"] = otherBefore;
                    result["rankingAfter"] = myAfter;
                    result["rankingAfterNext"] = rankingAfterNext;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// ランキングデータをリストに変換する(有効なユーザーのみ)
    /// </summary>
    public List<Dictionary<string, object>> MakeRankingData(Dictionary<string, object> rankingData) {
        // Each key of rankingData becomes the entry's "user_id"; this modifies the passed-in
        // dictionaries themselves.
        var list = new List<Dictionary<string, object>>();
        var cosplayBase = GameData.masterData.GetList("cosplay_base");
        foreach (var pair in rankingData) {
            var tmp = (Dictionary<string, object>)pair.Value;
            tmp["user_id"] = pair.Key;
            // A non-numeric key or an entry without "last_login_date" throws here, outside the try
            // block.
            if (tmp.ContainsKey("user_id") && tmp["user_id"] != null && int.Parse(tmp["user_id"].ToString()) > 0
                && tmp.ContainsKey("equip_card_id") && tmp["last_login_date"].ToString() != "0000-00-00 00:00:00") {
                // Errors from the master lookup, such as a null cosplayBase or a null
                // equip_card_id, are caught and the entry is skipped.
                try {
                    // マスターに存在するカードを装備している場合のみ追加
                    if (cosplayBase.Find((Dictionary<string, string> s) => s["card_id"] == tmp["equip_card_id"].ToString()) != null) {
                        list.Add(tmp);
                    }
                } catch {
                }
            }
        }
        return list;
    }

    /// <summary>
    /// ランキング(Api.DataKey.Ranking), ランキング結果(RankingResult)を取得
    /// </summary>
    public List<Dictionary<string, object>> GetRankingList(Api.DataKey key) {
        // Ranking returns the already filtered stored list, while RankingResult is rebuilt from
        // the raw data on every call; any other key yields an empty list.
        if (key == Api.Key.Ranking && additionalStore.ContainsKey(key)) {
            return additionalStore[key] as List<Dictionary<string, object>>;
        }
        if (key == Api.Key.RankingResult && additionalStore.ContainsKey(key)) {
            var rankingResult = (Dictionary<string, object>)additionalStore[key];
            if (rankingResult.ContainsKey("ranking"))
                return MakeRankingData((Dictionary<string, object>)rankingResult["ranking"]);
        }
        return new List<Dictionary<string, object>>();
    }

    /// <summary>
    /// ミッション情報をセットする(apiResult には "mission_list" が含まれているものを渡す)
    /// </summary>
    public void SetMissionInfo(Dictionary<string, object> apiResult) {
        // Copies only the keys that are present, so an omitted key keeps its earlier value.
        if(apiResult.ContainsKey(Api.Key.MissionList))
            additionalStore[Api.Key.MissionList] = apiResult[Api.Key.MissionList];
        if(apiResult.ContainsKey(Api.Key.MissionRank))
            additionalStore[Api.Key.MissionRank] = apiResult[Api.Key.MissionRank];
        if(apiResult.ContainsKey(Api.Key.MissionStartDate))
            additionalStore[Api.Key.MissionStartDate] = apiResult[Api.Key.MissionStartDate];
        if(apiResult.ContainsKey(Api.Key.MissionEndDate))
            additionalStore[Api.Key.MissionEndDate] = apiResult[Api.Key.MissionEndDate];
    }

    /// <summary>
    /// ミッションリスト全情報取得
    /// </summary>
    public Dictionary<string, object> GetMissionList() {
        // The `as` cast returns null if the stored value is not a Dictionary<string, object>.
        if(additionalStore.ContainsKey(Api.Key.MissionList))
            return additionalStore[Api.Key.MissionList] as Dictionary<string, object>;
        return new Dictionary<string, object>();
    }

    /// <summary>
    /// ミッション単体情報取得
    /// </summary>
    public Dictionary<string, object> GetMission(int missionRank) {
        // Missions are keyed by rank as a string; for example, 3 looks up "3".
        if(additionalStore.ContainsKey(Api.Key.MissionList)) {
            var list = GetMissionList();
            if(list.ContainsKey(missionRank.ToString()))
                return list[missionRank.ToString()] as Dictionary<string, object>;
        }
        return new Dictionary<string, object>();
    }

    /// <summary>
    /// 現在進行中のミッション番号取得
    /// </summary>
    public int GetCurrentMission() {
        // Returns 0 when no mission rank has been stored.
        if(additionalStore.ContainsKey(Api.Key.MissionRank))
            return int.Parse(additionalStore[Api.Key.MissionRank].ToString());
        return 0;
    }

    /// <summary>
    /// イベントミッション進行中か
    /// </summary>
    public bool IsEventMissionEnable() { return isEventMission; }

    /// <summary>
    /// イベントミッション情報のセット
    /// </summary>
    public void SetEventMissionInfo(Dictionary<string, object> apiResult) {

        // Runs only when MissionData is present. Title, extra, dates, category count, bingo count
        // and extra data are then required; ExtraOpen and ExtraCategory default to 0. Each call
        // replaces eventMissionData.
        if(apiResult.ContainsKey(Api.Key.MissionData)) {
            Dictionary<string, object> additionData = new Dictionary<string, object>();
            additionData[Api.Key.MissionTitle] = apiResult[Api.Key.MissionTitle];

            additionData[Api.Key.MissionExtra] = apiResult[Api.Key.MissionExtra];

            additionData[Api.Key.MissionStartDate] = apiResult[Api.Key.MissionStartDate];

            additionData[Api.Key.MissionEndDate] = apiResult[Api.Key.MissionEndDate];

            additionData[Api.Key.MissionData] = apiResult[Api.Key.MissionData];

            additionData[Api.Key.MissionCategoryCount] = apiResult[Api.Key.MissionCategoryCount];

            additionData[Api.Key.MissionBingoCount] = apiResult[Api.Key.MissionBingoCount];

            additionData[Api.Key.MissionExtraData] = apiResult[Api.Key.MissionExtraData];

            additionData[Api.Key.MissionExtraOpen] = apiResult.ContainsKey(Api.Key.MissionExtraOpen) 
                ? apiResult[Api.Key.MissionExtraOpen] : 0;

            additionData[Api.Key.MissionExtraCategory] = apiResult.ContainsKey(Api.Key.MissionExtraCategory) 
                ? apiResult[Api.Key.MissionExtraCategory] : 0;

            // ミッションのiOS/Android用アセットバンドル名
            additionData[Api.Key.EventMissionHelpAssetBundleName] = apiResult.ContainsKey(Api.Key.EventMissionHelpAssetBundleName)
                ? apiResult[Api.Key.EventMissionHelpAssetBundleName] : string.Empty;

            eventMissionData = new EventMissionData (additionData);

            isEventMission = true;
        }

    }


    /// <summary>
    /// デイリーミッション進行中か
    /// </summary>
    public bool IsDailyMissionEnable() { return isDailyMission; }

     /// <summary>
    /// ミッション情報をセットする(apiResult には "mission_kind":"3" が含まれているものを渡す)
    /// </summary>
    public void SetDailyMissionInfo(Dictionary<string, object> apiResult) {
        // Writes to the same MissionList entry as SetMissionInfo, so a daily mission list
        // overwrites a normal one. All four keys are required once the kind is 3.
        if (apiResult.ContainsKey(Api.Key.MissionKind) && apiResult[Api.Key.MissionKind].ToInt() == 3 ) {
            additionalStore[Api.Key.MissionList] = apiResult[Api.Key.MissionList];
            additionalStore[Api.Key.CurrentMissionRank] = apiResult[Api.Key.CurrentMissionRank];
            additionalStore[Api.Key.MissionResetTime] = apiResult[Api.Key.MissionResetTime];
            additionalStore[Api.Key.MissionResetDateTime] = apiResult[Api.Key.MissionResetDateTime];

            // 正しく情報が取得でき、それが、ミッションフラグなら、デイリーミッションフラグを立てる
            isDailyMission = true;
        }
    }


    /// <summary>
    /// ローカルに保存しているハッシュを
    /// データの変更から算出したハッシュを比較し
    /// データの改竄を検出
    /// </summary>
    public bool ValidationStore () {
        // With no saved hash this returns false, so Set does nothing until a hash has been saved,
        // as the constructor does.
        if (!PlayerPrefs.HasKey("Store")) {
            return false;
        }
        var _oldHashString = PlayerPrefs.GetString("Store");
        var _hashString    = CalculationStoreHashString();
        return _hashString == _oldHashString ? true : false;
    }

    /// <summary>
    /// ローカルに保存しているユーザーデータハッシュを更新する
    /// </summary>
    private void UpdateStoreHashString() {
        // Saves to PlayerPrefs on every update, so each Set and SetListValue call writes to
        // storage.
        var hashString = CalculationStoreHashString();
        PlayerPrefs.SetString("Store", hashString);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// ローカルに保存しているユーザーデータハッシュを計算し返します
    /// </summary>
    private string CalculationStoreHashString() {
        // The hash covers the JSON encoding of the whole store, so changing any stored value
        // changes the string.
        var hashBytes = Util.CalculateMD5(Conversion.Json.Encode(store));
        var hashString = Util.BytesToHexString(hashBytes);
        return hashString;
    }

    /// <summary>
    ///変なものになっていないかどうかのチェック
    /// </summary>
    public bool isMutate() {
       // Reads through GameData.userData rather than this instance, and requires the Mutated key
       // to be present.
       return GameData.userData.GetInt(Api.Key.Mutated) > 0;
	}

    /// <summary>
    /// 座りたいレディ情報を保持する
    /// </summary>
    public void SetYellSeatInfo(Dictionary<string, object> apiResult) {
        // キー存在するなら、更新
        if(apiResult.ContainsKey(Api.Key.YellSeat)) {
            // AdultEnable is set and UserAdultData.SetApiData is called only after YellSeat has
            // been written to additionalStore.
            additionalStore[Api.Key.YellSeat   ] = apiResult[Api.Key.YellSeat];
            additionalStore[Api.Key.AdultEnable] = "1";
            UserAdultData.SetApiData();
        }
        // キー存在するが、すでに変化があるなら、更新しない
        if(apiResult.ContainsKey(Api.Key.YellSeatOpenDialog)) {
            // Once the stored flag is "1", later responses no longer overwrite it.
            if(!GameData.userData.additionalStore.IsMatch(Api.Key.YellSeatOpenDialog, v => v.ToString() == "1")) {
                additionalStore[Api.Key.YellSeatOpenDialog] = apiResult[Api.Key.YellSeatOpenDialog];
            }
        }
        if(apiResult.ContainsKey(Api.Key.YellSeatReleaseInfo)) {
            additionalStore[Api.Key.YellSeatReleaseInfo] = apiResult[Api.Key.YellSeatReleaseInfo];
        }
    }

    /// <summary>
    /// コイン所有数 表示値
    /// </summary>
    public int GetCoin() {
        // The display value is capped at 9999999, so 12345678 coins shows as 9999999; the Full
        // variants return the uncapped value.
        return Mathf.Min(GetInt(Api.Key.CoinSum), 9999999);
    }

    /// <summary>
    /// コイン所有数 全値
    /// </summary>
    public int GetCoinFull() {
        return GetInt(Api.Key.CoinSum);
    }

    /// <summary>
    /// コイン課金 表示値
    /// </summary>
    public int GetCoinPurchase() {
        return Mathf.Min(GetInt(Api.Key.CoinPurchase), 9999999);
    }

    /// <summary>
    /// コイン課金 全値
    /// </summary>
    public int GetCoinPurchaseFull() {
        return GetInt(Api.Key.CoinPurchase);
    }

    /// <summary>
    /// コイン配布 表示値
    /// </summary>
    public int GetCoinGive() {
        return Mathf.Min(GetInt(Api.Key.CoinGive), 9999999);
    }

    /// <summary>
    /// コイン配布 全値
    /// </summary>
    public int GetCoinGiveFull() {
        return GetInt(Api.Key.CoinGive);
    }

    /// <summary>
    /// メダル所有数 表示値
    /// </summary>
    public int GetMedal() {
        // Medals are capped at 99999999 for display instead.
        return Mathf.Min(GetInt(Api.Key.Medal), 99999999);
    }

    /// <summary>
    /// メダル所有数 全値
    /// </summary>
    public int GetMedalFull() {
        return GetInt(Api.Key.Medal);
    }

}
