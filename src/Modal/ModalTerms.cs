using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ExternalTools.HyphenationJpn;
using Kuchen;

namespace Modal
{
    /// <summary>
    /// 利用規約モダル.
    /// </summary>
    public class ModalTerms : ModalBase
    {
		/// <summary>
		/// 利用規約 同意スイッチ
		/// </summary>
		public Terms.TermsAgreement termsAgreement = null;
        
        //! キャンセルボタン.
        public GameObject buttonOff = null;

        //! OKボタン.
        public Button buttonOn = null;

        //! テキスト.
        public HyphenationJpn_uGUI textHyphenation;

        //! 利用規約バージョン.
        int termsVersion = 0;
        
		/// <summary>
		/// 利用規約更新通知
		/// </summary>
		public static string termsUpdated = "TermsUpdated";
        
        //! 処理中.
        bool isTermResult = false;

		/// <summary>
		/// Awake
		/// </summary>
		protected override void OnAwake(){

			// Escapeキーで閉じる機能を無効化.
			isEscapeKeyClose = false;

			// The OK button is shown only after the agreement switch fires OnAgreement.
			termsAgreement.events.AddListener(OnAgreement);
			
			buttonOn.onClick.AddListener(
				()=>
				{
					// isTermResult is never reset here, so only the first tap sends an acceptance.
					if(isTermResult){
						return;
					}
					
					isTermResult = true;
					
					// Starts the request that sends the stored terms version as accepted.
					StartCoroutine("ApiTermsResult");
				}
			);
			
			// Requests the terms as soon as the dialog wakes.
			StartCoroutine("ApiTerms");
        }
        
        /// <summary>
        /// API通信.
        /// </summary>
        /// <returns></returns>
        IEnumerator ApiTerms(){

        	// レスポンス後の処理を登録.
            this.Subscribe<Dictionary<string, object>>("Respose.Terms", ApiResponse);
			
			// The response handler is subscribed before the request is published a frame later, so
			// the reply has a listener.
			yield return null;
			
			// 利用規約取得API実行.
			this.Publish("Request.Terms");
        }

		/// <summary>
		/// API通信結果.
		/// </summary>
		/// <param name="param"></param>
		void ApiResponse(Dictionary<string, object> param){

			// 利用規約バージョンを取得.
			termsVersion = param["terms_version"].ToInt();
			
			// 利用規約テキストを表示.
			textHyphenation.GetText(param["terms"].ToString());
		}

		/// <summary>
		/// 利用規約APIを実行.
		/// </summary>
		/// <returns></returns>
        IEnumerator ApiTermsResult(){
			
        	// レスポンス後の処理を登録.
            this.Subscribe<Dictionary<string, object>>("Respose.TermsResult", ApiResultResponse);
			
			// If tapped before the terms response arrives, termsVersion is still 0 and 0 is sent.
			yield return null;

        	// パラメータを指定.
        	var param = new Dictionary<string, object>(){
        		{"terms_version", termsVersion}
        	};
        	
			// 利用規約.
			this.Publish("Request.TermsResult", param);
        }
        
        /// <summary>
        /// API通信結果.
        /// </summary>
        /// <param name="param"></param>
		void ApiResultResponse(Dictionary<string, object> param){
			
			// 利用規約が更新されたことを通知.
			this.Publish(termsUpdated);
			
			// モーダル全削除.
			this.Publish("Modal.CloseAll");
        }

		/// <summary>
		/// 利用規約スイッチ 処理
		/// </summary>
		void OnAgreement(){

			// スイッチOFF状態は非表示
			buttonOff.SetActive(false);

			// スイッチON状態は表示
			buttonOn.gameObject.SetActive(true);
		}
    }
}
