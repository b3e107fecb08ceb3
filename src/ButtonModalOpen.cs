using Kuchen;

/// <summary>
/// モーダルの表示ボタン
/// </summary>
public class ButtonModalOpen : ButtonBase
{
    /// <summary>
    /// 表示するモーダル
    /// </summary>
    public Modal modal;

    /// <summary>
    /// 実行メッセージ
    /// </summary>
    protected override string onClickTopic
    {
        get
        {
            return "Modal.Open";
        }
    }

    /// <summary>
    /// クリック時の処理
    /// </summary>
    protected override void OnClick()
    {
        // The modal is sent by name, so renaming a member changes the message that is sent.
        this.Publish(onClickTopic, modal.ToString());
        this.PostOnClick();
    }

    /// <summary>
    /// モーダル種別
    /// 対応するテキスト
    /// </summary>
    public enum Modal
	{
		/// <summary>
		/// Values are grouped by feature range. The shop block reuses 2xx inside the gacha range,
		/// so new values must be checked against existing ones.
		/// </summary>
		None = 0,
		
		//!　ガチャ：101 ～ 300	
		ModalGachaDetail = 101,//!< ガチャ詳細モーダル
		ModalGachaConfirmCoin = 111,//!< ガチャ確認モーダルコイン
	    ModalGachaConfirmMedal = 121,//!< ガチャメダルモーダルコイン
		ModalGachaAni = 131,//!< ガチャアニメーション
        ModalGachaResult = 141,//!< ガチャ結果モーダル
		ModalGachaResultDetail = 142,//!< ガチャ結果モーダル＋概要
        ModalGachaDataUpdate = 150,//!< ガチャデータ更新モーダル
		ModalGachaRate = 151,//!< ガチャ確率一覧モーダル

		//!　ポイント：301 ～ 400	
		ModalBonusAdVideo = 301,
		/// <summary>
		/// These names match the topics the bonus-ad modals request in Start.
		/// </summary>
		ModalBonusAdVideoError = 302,
		ModalBonusAdVideoResult = 303,

        //!　マラソン：401 ～ 500	
        ModalMarathonDetail = 401,//!< マラソン詳細モーダル
		ModalMarathonRanking = 402,//!< マラソンランキングモーダル
		ModalMarathonReward = 403,//!< マラソン報酬モーダル
		
        //!　タップジョイ：501 ～ 600
		ModalTapjoyError = 501,//!< タップジョイエラーモーダル

		//!　ゲーム：801 ～ 900
        ModalTutorial = 801,//!< チュートリアルモーダル

        //!　ユーザ：901 ～ 1000
        ModalInformation = 901,     //!< おしらせ画面
        ModalInformationForError = 902, //!< おしらせ画面

		//!　ショップ
		ModalItemBuyConfirm = 202,//!< アイテム購入確認モーダル
		ModalItemBuyComplete = 203,//!< アイテム購入完了モーダル
		ModalItemBuyError = 204,//!< アイテム購入エラーモーダル
		ModalItemShortage = 205,//!< アイテム不足モーダル
		ModalItemShopCoin = 211,//!< アイテムショップコインモーダル	
		ModalItemShopMedal = 212,//!< アイテムショップメダルモーダル	
        ModalItemShopBag = 213,//!< それがしカバンモーダル
        ModalItemShopSet = 214,//!< セットアイテムモーダル
        ModalItemShopCoinWithTab = 215,//!< アイテムショップコインモーダル	
        ModalItemShopMedalWithTab = 216,//!< アイテムショップメダルモーダル	
        ModalItemShopBagWithTab = 217,//!< それがしカバンモーダル
        ModalItemShopSetWithTab = 218,//!< セットアイテムモーダル
		ModalItemAgeVerification = 221,//!< 年齢確認モーダル
		ModalItemLegal = 222,//!< 法的表記モーダル

		//!　ベース
		ModalTerms = 2001,  //!< 利用規約表示
		ModalTermsUpdate = 2002,  //!< 利用規約更新
    }
}
