/*
 * Shows the prize list for a gacha. Start requests the gacha user data. Expired data switches to
 * the update modal. Otherwise the detail is requested, and the gachaId is stored under
 * "ModalGachaRate" for the rate modal. The detail response becomes RewardByItemId entries in
 * prizeDetails, then the date text and the list are shown. List rows ask for their entry by index
 * and get it on a topic named for that index.
 */
namespace Modal
{
    using UnityEngine;
	using UnityEngine.UI;
	using System.Collections;
    using System.Collections.Generic;
    using Kuchen;


    public class ModalGachaDetail : ModalBase
    {
        public GameObject resultList;
        public Text textUpdateDate;
        private GachaUserData gachaUserData;
        /// <summary>
        /// The position in this list is the row index that list rows ask for.
        /// </summary>
        private List<Parts.RewardByItemId> prizeDetails = new List<Parts.RewardByItemId>();

        protected override void OnAwake()
        {
            // The list stays hidden until the prizes have been loaded.
            resultList.SetActive(false);
            SetSubscribe();
        }

        void Start()
        {
            this.Publish("Topic.Temp.Request", "ModalGachaDetail");
        }

        private void SetSubscribe()
        {
            this.Subscribe<GachaUserData>("Topic.Temp.Result.ModalGachaDetail",
            (gachaUserData_) =>
            {
                gachaUserData = gachaUserData_;
                // Expired data opens the update modal instead of requesting the detail.
                if(!gachaUserData.IsDateEnable())
                {
                    DataUpdate();
                    return;
                }
                Dictionary<string, object> param = new Dictionary<string, object>
                {
                    { "gachaId", gachaUserData.gachaId }
                };
                this.Publish<Dictionary<string, object>>("Gacha.Api.Request.GachaDetail", param);
                // ModalGachaRate requests this value on Start to build its rate URL.
                this.Publish<string, int>("Topic.Temp.Set", "ModalGachaRate", gachaUserData.gachaId);
            });

            this.Subscribe<Dictionary<string, object>>("Gacha.Api.Result.GachaDetail",
            (response) =>
            {
                StartCoroutine(SetView(response));
            });

            this.Subscribe<int>("Topic.Temp.Result.GachaDetailListIn",
            (int index) =>
            {
                // An out-of-range index gets no reply; with 5 prizes, index 5 is ignored.
                if(!(index < prizeDetails.Count))
                {
                    return;
                }
                // The topic carries the index, so index 2 is answered on
                // "Topic.Temp.Result.GachaDetailListIn.2".
                this.Publish<Parts.RewardByItemId>(string.Format("Topic.Temp.Result.GachaDetailListIn.{0}", index), prizeDetails[index]);
            });
        }

        private IEnumerator SetView(Dictionary<string, object> param)
        {
            // The date is checked again because it may have expired while the detail request was
            // pending.
            if(gachaUserData == null || !gachaUserData.IsDateEnable())
            {
                DataUpdate();
                yield break;
            }

            // Each entry must hold int-convertible "itemId", "kind", "itemNum" and "recommend"
            // values.
            List<object> prize = param["prize"] as List<object>;
            foreach (object p in prize)
            {
                Dictionary<string, object> item = (Dictionary<string, object>)p;
                Parts.RewardByItemId rbi = Parts.RewardByItemId.GetInstatnce (item["itemId"].ToInt(), item["kind"].ToInt(), item["itemNum"].ToInt(),item["recommend"].ToInt());
                prizeDetails.Add(rbi);
            }

            // The start date is formatted as year/month/day before the list is shown.
            textUpdateDate.text = L10n.Format("{0} 更新", gachaUserData.StartDate("yyyy/MM/dd"));
            resultList.SetActive (true);
        }

        private void DataUpdate()
        {
            this.Publish("Modal.CloseAll");
            this.Publish<string>("Modal.Open", ButtonModalOpen.Modal.ModalGachaDataUpdate.ToString());
        }
    }
}
