/*
 * Result modal for the bonus ad video: on Start it publishes a request naming itself, and Show
 * lays out the reply dictionary. Show spreads up to three reward prefabs evenly across
 * rewardParent's width and fills each through BonusReward. It then forwards the same dictionary on
 * Gacha.Api.Result.VideoRewardStart.
 */
using System.Collections.Generic;
using Kuchen;
using UnityEngine;

namespace Modal
{
    /// <summary>
    /// ボーナス枠広告視聴結果時のモーダル
    /// </summary>
    public class ModalBonusAdVideoResult : ModalBase
    {
        /// <summary>
        /// ポイント(複数可)
        /// </summary>
        public Transform rewardParent;

        /// <summary>
        /// ポイントプレハブ
        /// </summary>
	    public GameObject prefabReward;

        /// <summary>
        /// 親ウィジェットの横幅
        /// </summary>
        private float parentWidth;

        /// <summary>
        /// Awake
        /// </summary>
        protected override void OnAwake()
        {
            var rect = this.rewardParent.GetComponent<RectTransform>();
            // The width is read once here, so later size changes of rewardParent do not affect the
            // layout.
            this.parentWidth = rect.sizeDelta.x;
            this.SetSubscribe();
        }

        /// <summary>
        /// メッセージの登録
        /// </summary>
        private void SetSubscribe()
        {
            this.Subscribe<Dictionary<string, object>>("Topic.Temp.Result.ModalBonusAdVideoResult", (param) => {
                this.Show(param);
            });
        }

        /// <summary>
        /// スタート
        /// </summary>
        void Start()
        {
            this.Publish("Topic.Temp.Request", "ModalBonusAdVideoResult");
        }

        /// <summary>
        /// 配布アイテムの表示
        /// </summary>
        private void Show(Dictionary<string, object> param)
        {
            var rewards = (List<object>)param["rewards"];
            var adsList = (List<object>)param["video_ads_list"];
            var rows = Util.ConvertListObjectToDictionary(rewards);

            // With no rewards nothing is created and VideoRewardStart is not published.
            if (rows.Count == 0){
                return;
            }

            // Slots are sized for at most three rewards, matching the break in the loop below.
            var rewardNum = Mathf.Min(rows.Count,3);

            var startPosX = Mathf.FloorToInt(this.parentWidth / 2f * -1);
            var widthPerReward = Mathf.FloorToInt(this.parentWidth / rewardNum);
            var halfOfWidthPerReward = widthPerReward / 2;
            int i = 0;
            foreach (var row in rows)
            {
                var parent = Instantiate(this.prefabReward);
                parent.transform.SetParent(this.rewardParent,false);
                // Each reward sits at the centre of its slot. For example, width 600 with two
                // rewards gives start -300, slot 300 and half 150, so x = -150 and 150; three
                // rewards give -200, 0 and 200.
                parent.transform.localPosition = new Vector2(startPosX + widthPerReward * i + halfOfWidthPerReward,0);
                var reward = parent.GetComponent<BonusReward>();
                reward.SetBonus((ItemType.Kind)row["kind"].ToInt(),row["item_num"].ToInt());
                i++;
                if (i >= 3) {
                    break;
                }
            }

            this.Publish("Gacha.Api.Result.VideoRewardStart",param);
        }
    }
}
