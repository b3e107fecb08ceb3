/*
 * Modal that offers a rewarded video ad. On start it asks whether an ad can play, then requests
 * the reward info from the server. From that reply it either lays out up to three rewards with the
 * remaining ad count or hands off to an error modal. All server and ad traffic goes through
 * Publish/Subscribe topics, so the flow is driven by the replies to the requests it publishes.
 * Pressing the button plays the ad once. A coroutine then polls until the ad callback fires and
 * either requests the reward, whose reply opens the result modal, or closes this modal.
 */
using System.Collections;
using System.Collections.Generic;
using Kuchen;
using UnityEngine;
using UnityEngine.UI;

namespace Modal
{
    public class ModalBonusAdVideo : ModalBase
    {
        public Transform rewardParent;
        public GameObject prefabReward;
        public Button buttonShowAd;
        public L10nTextFormatConversion textDescription;
        public GameObject main;

        private bool isShowAd = false;
        private bool isFinishedAd = false;
        private AdVideoManager.AdType adType;
        private AdVideoManager.ShowResult showResult;
        /// <summary>
        /// Width of rewardParent from sizeDelta.x, read once in OnAwake and used to split the
        /// reward row into slots.
        /// </summary>
        private float parentWidth;

        private bool isAdAvailable;

        protected override void OnAwake()
        {
            RectTransform rt = rewardParent.GetComponent<RectTransform> ();
            parentWidth = rt.sizeDelta.x;
            main.SetActive (false);
            SetSubscrive ();
        }

        void Start ()
        {
            this.Publish ("Ad.Video.IsAvailable");
        }

        private void SetSubscrive()
        {
            this.Subscribe<bool>("Ad.Video.Available", flg =>
            {
                //(どんな広告か問わず)広告再生可能か
                isAdAvailable = flg;

                //サーバに動画広告の情報を聞きに行く
                ApiRequestVideoRewardInfo();
            });


            this.Subscribe<Dictionary<string, object>>("Respose.VideoRewardInfo", param =>
                {
                    // The flag is on only when the value equals 1; "rewards" is cast straight to
                    // List<object>.
                    bool videoaAdEnable = param["video_ad_enable"].ToInt() == 1;
                    int limit = param["video_ad_limit"].ToInt();
                    List<object> rewards = (List<object>)param["rewards"];

                    Show(videoaAdEnable, limit, rewards);
                });

            this.Subscribe<Dictionary<string, object>>("Respose.VideoRewardGet", param => {
                OpenResult (param);
            });
        }

        private void ApiRequestVideoRewardInfo()
        {
            this.Publish("Request.VideoRewardInfo");
        }

        private void ApiRequestVideoRewardGet()
        {
            var param = new Dictionary<string, object> { { "ad_type", (int)adType } };
            this.Publish("Request.VideoRewardGet", param);
        }

        /// <summary>
        /// 表示
        /// </summary>
        private void Show(bool adVideoEnable, int limit, List<object> rewards){
            //Ad.Video : ON, Ad.Video.Limit : OFF
            if (!adVideoEnable || limit == 0) {
                // A limit of 0 and a disabled flag both route to the Limit error, and this check
                // comes before the ad-availability check.
                OpenError (ModalBonusAdVideoError.Type.Limit);
                return;
            }

            //Ad.Video.IsAvailable : OFF
            if (!isAdAvailable) {
                OpenError (ModalBonusAdVideoError.Type.AdNotAvailable);
                return;
            }

            main.SetActive (true);
            List<Dictionary<string, object>> dictRewards = Util.ConvertListObjectToDictionary (rewards);

            //報酬が返ってきているか
            if (dictRewards.Count == 0) {
                return;
            }

            //報酬の個数だけ表示
            //ただし3つまで
            int rewardNum = Mathf.Min (dictRewards.Count, 3);
            // Slots split the width evenly, with each reward centered in its slot. For parentWidth
            // 600 and 3 rewards: left -300, width 200, center 100, so x = -200, 0, 200. With 2
            // rewards, x = -150, 150.
            int left = Mathf.FloorToInt(parentWidth / 2f * -1);
            int width = Mathf.FloorToInt (parentWidth / rewardNum);
            int center = width / 2;
            int count = 0;

            foreach (Dictionary<string, object> item in dictRewards) {
                var prefab = Instantiate (prefabReward);
                prefab.transform.SetParent (rewardParent, false);
                prefab.transform.localPosition = new Vector2 (left + (width * count + center), 0);

                var bonus = prefab.GetComponent<BonusReward> ();
                bonus.SetBonus ((ItemType.Kind)item ["kind"].ToInt (), item ["item_num"].ToInt ());

                // Stops after three, matching rewardNum, so any further rewards are ignored.
                if (++count >= 3) {
                    break;
                }
            }

            //表示できる広告回数
            textDescription.BindParam (limit);

            buttonShowAd.onClick.AddListener (ShowAd);
        }

        private void ShowAd() {
            // isShowAd is never cleared in this class, so the ad starts at most once per modal
            // instance.
            if (isShowAd) {
                return;
            }
            isShowAd = true;
            ButtonMuteFixedSecondsAll ();

            // Cleared before AdShow so that the coroutine waits for this ad's callback.
            isFinishedAd = false;
            // Started by name, so renaming FinishedAdVideo breaks this call without a compile
            // error.
            StartCoroutine ("FinishedAdVideo");
            AdVideoManager.AdShow (AdVideoManager.Zone.Menu, ResultCallback);
            main.SetActive (false);
        }

        private void ResultCallback(AdVideoManager.AdType adType, AdVideoManager.ShowResult showResult){
            this.adType = adType;
            this.showResult = showResult;
            isFinishedAd = true;
        }

        private IEnumerator FinishedAdVideo() {
            // Polls every half second until ResultCallback sets isFinishedAd.
            while (!isFinishedAd) {
                yield return new WaitForSeconds (0.5f);
            }

            isFinishedAd = false;

            // Only a Finished result claims the reward, using the adType stored by the callback.
            // Any other result closes the modal.
            if (showResult == AdVideoManager.ShowResult.Finished) {
                //報酬の受け取り
                ApiRequestVideoRewardGet ();
                yield return null;
            } 
            //キャンセル
            else {
                this.Publish ("Gacha.Api.Request.VideoRewardStart");
                //モーダルを閉じる
                this.Publish("Modal.Close");
            }
        }

        private void OpenResult(Dictionary<string, object> resultParam){
            // Stores the response under "ModalBonusAdVideoResult" in the temp topic, then swaps
            // this modal for the result modal.
            this.Publish ("Topic.Temp.Set", "ModalBonusAdVideoResult", resultParam);
            this.Publish ("Modal.Close");
            this.Publish ("Modal.Open", ButtonModalOpen.Modal.ModalBonusAdVideoResult.ToString ());
        }

        private void OpenError(ModalBonusAdVideoError.Type type){
            // Same hand-off as OpenResult, passing the error type instead of a response.
            this.Publish ("Topic.Temp.Set", "ModalBonusAdVideoError", type);
            this.Publish ("Modal.Close");
            this.Publish ("Modal.Open", ButtonModalOpen.Modal.ModalBonusAdVideoError.ToString ());
        }
    }
}
