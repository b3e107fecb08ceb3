/*
 * Stores the shop type as an int and the tab flag as a string under the temp topic "ModalItemShop"
 * during Awake, then instantiates the shop prefab under this object. SetParent with false keeps
 * the prefab's local transform, and the settings are stored before the prefab is created.
 */
using UnityEngine;
using System.Collections.Generic;
using Kuchen;

namespace Modal
{
    public class ModalItemShopParent : ModalBase
    {
        [SerializeField]
        public ModalItemShop.ShopType shopType;

        [SerializeField]
        public bool isTab;

        [SerializeField]
        public GameObject itemShopBase;

        protected override void OnAwake()
        {
            Dictionary<string, object> shopTypeData = new Dictionary<string, object>()
            {
                {"shopType", (int)shopType}
                , {"isTab", isTab.ToString()}
            };
            this.Publish("Topic.Temp.Set", "ModalItemShop", shopTypeData);

            // 読み込み
            GameObject itemShop = Instantiate(itemShopBase) as GameObject;
            itemShop.transform.SetParent(gameObject.transform, false);
        }

    }

}
