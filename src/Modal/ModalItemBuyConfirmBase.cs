/*
 * Base for the components that ModalItemBuyConfirm adds for each shop type. Awake caches the
 * confirm modal on the same object before calling OnAwake, so subclasses extend OnAwake rather
 * than Awake. OpenComplete passes the purchase on to the completion modal, and DebugUpdate writes
 * coin counts from a debug request.
 */
using System.Collections;
using System.Collections.Generic;
using static Api;
using Kuchen;
using UnityEngine;
using UnityEngine.UI;

namespace Modal
{
    /**
     * 通常の購入確認phpの場合はこれを拡張して使う場合はこれを使うとする
     * かんたん課金のために購入確認機構を作る
     */
    [RequireComponent(typeof(ModalItemBuyConfirm))]
    public abstract class ModalItemBuyConfirmBase : MonoBehaviour
    {
        protected ModalItemBuyConfirm confirm;

        void Awake()
        {
            confirm = GetComponent<ModalItemBuyConfirm>();
            OnAwake();
        }

        protected virtual void OnAwake()
        {

        }

        protected void ReflectParameter()
        {

        }

        protected void OpenComplete()
        {
            
            // Stored under ModalItemBuyComplete, where ModalItemBuyComplete reads shopType back
            // with ToInt and casts it to ShopType.
            Dictionary<string, object> param = new Dictionary<string, object>
            {
                { "shopType", (int)confirm.shopType },
                { "shopItemNo", confirm.shopItemNo },

            };
            this.Publish("Topic.Temp.Set", "ModalItemBuyComplete", param);


            this.Publish("Modal.Close");
            this.Publish("Modal.Open", ButtonModalOpen.Modal.ModalItemBuyComplete.ToString());
        }

        protected void OnClickDebugBuy()
        {
        }

        protected IEnumerator DebugUpdate(Dictionary<string, object> dataObject)
        {
            // Does nothing outside debug builds.
            if (!Debug.isDebugBuild)
            {
                yield break;
            }
            RequestController request = RequestController.Create(RequestApi.DebugUpdate, dataObject);
            request.errorDialogParent = gameObject;
            // The automatic error dialog is off. On error the dialog is opened below under this
            // object, and the coroutine stops before touching user data.
            request.openErrorDialogApi = false;
            yield return StartCoroutine(request.SendRequest());

            if (request.error)
            {
                request.OpenErrorDailog();
                yield break;
            }
            //各値の表示クラスを指定してパブリッシュ
            Dictionary<string, object> apiResult = request.apiResult;

            //ユーザーデータの更新
            GameData.userData.Set(Key.CoinPurchase, apiResult[Key.CoinPurchase]);
            GameData.userData.Set(Key.CoinGive, apiResult[Key.CoinGive]);
            GameData.userData.Set(Key.CoinSum, apiResult[Key.CoinSum]);

            // Waits a frame after updating the three coin counts, announces completion, then holds
            // for one second.
            yield return null;
            this.Publish("Item.Event.Result.Complete");

            yield return new WaitForSeconds(1f);
        }
    }
}
