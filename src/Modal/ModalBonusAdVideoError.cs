/*
 * Error modal for the bonus ad video. OnAwake subscribes to the result topic, and Start publishes
 * a request naming this modal. The reply carries a Type that SetView uses to choose which texts
 * show. Subscribing in OnAwake, before Start publishes, lets the reply be received even if it is
 * sent at once.
 */
using Kuchen;
using UnityEngine;

namespace Modal
{
    /// <summary>
    /// ボーナス枠広告エラー時のモーダル
    /// </summary>
    public class ModalBonusAdVideoError : ModalBase
    {
        /// <summary>
        /// モーダルのタイトル
        /// </summary>
        public GameObject text1;

        /// <summary>
        /// モーダルの説明
        /// </summary>
		public GameObject text2;

        /// <summary>
        /// モーダルの説明
        /// </summary>
		public GameObject text3;

		/// <summary>
        /// フリーアイテム獲得ボタン
        /// </summary>
		public GameObject buttonFreeItemGet;

		/// <summary>
        /// OKボタン
        /// </summary>
		public GameObject buttonOk;

        /// <summary>
        /// Awake
        /// </summary>
        protected override void OnAwake()
        {
            this.Subscribe<ModalBonusAdVideoError.Type>("Topic.Temp.Result.ModalBonusAdVideoError", (type) =>
            {
                this.SetView(type);
            });
        }

        /// <summary>
        /// スタート
        /// </summary>
        void Start()
        {
            this.Publish("Topic.Temp.Request", "ModalBonusAdVideoError");
        }

        /// <summary>
        /// 表示設定
        /// </summary>
        /// <param name="type"></param>
        private void SetView(ModalBonusAdVideoError.Type type)
        {
            switch (type)
            {
                case Type.Limit:
                    this.text1.SetActive(true);
                    this.text2.SetActive(false);
                    this.text3.SetActive(true);
                    break;

                case Type.AdNotAvailable:
                // Any value other than Limit, including undefined casts, gets the AdNotAvailable
                // layout.
                default:
                    this.text1.SetActive(false);
                    this.text2.SetActive(true);
                    this.text3.SetActive(false);
                    break;
            }

            // When the free item button is hidden, the OK button moves to x = 0, centring it
            // horizontally while keeping its height.
            if(! this.buttonFreeItemGet.activeSelf)
            {
                this.buttonOk.transform.localPosition = new Vector2(0,this.buttonOk.transform.localPosition.y);
            }
        }

        /// <summary>
        /// 種別
        /// </summary>
        public enum Type
        {
            /// <summary>
            /// Limit is 0, so a default-valued Type selects the limit-reached layout.
            /// </summary>
            Limit = 0,  //! 上限到達
            AdNotAvailable = 1,  //! 動画がみれない
        }
    }
}
