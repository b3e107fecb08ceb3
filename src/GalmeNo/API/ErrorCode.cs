namespace GalmeNo.API
{
	/// <summary>
	/// Server result codes. Codes 1 to 11 and 99 are shared by every API; five-digit codes belong
	/// to single APIs.
	/// </summary>
	public class ErrorCode
	{
		// 成功
		public const long Success = 0;

		// リクエストパラメータ不正
		public const long RequestParamIllegal = 1;

		// jsonのdecode失敗
		public const long JsonDecodeFailure = 2;

		// APIフォーマット不正
		public const long ApiFormatIllegal = 3;

		// uuId未存在(通常発生し得ない)
		public const long UndefinedUuId = 4;

		// Ralbenor Id未存在(通常発生し得ない)
		public const long UndefinedRalbenorId = 5;

		// アプリバージョン不正
		public const long AppVersionUp = 6;

		// マスターバージョン不正
		public const long MasterVersionUp = 7;

		// 管理者によるメンテナンス実行中
		public const long ServerMaintenacne = 8;

		// サーバー側のエラー
		public const long InternalServerError = 9;

		// ひきつぎ失敗
		public const long DataMigrationError = 10;

		// 前回APIアクセスが昨日以前
		public const long AppOverDate = 11;

		// BAN対象アカウント
		public const long AccountBanned = 99;

		// USR-20102 ニックネームオーバーフロー
		public const long UserRegisterNameLengthOver = 30102;
		
		// USR-20103 バグ回避ため強制uuid
		public const long UserRegisterAlwaysUuid = 30103;
		
		// USR-20104 ニックネーム不正
		public const long UserRegisterNgWordReject = 30104;
		
		// USR-20105 すでにralbenorIdが登録されている
		public const long UserRegisterAlreadyRalbenorId = 30105;
		
		// USR-20401 ニックネーム不正
		public const long UserInfoUpadateNgWordReject = 30401;

		// RCI-20500 アイテム購入共通サーバエラー
		public const long ReceiptItemBuyServerError = 30500;
		
		// RCI-20500 アイテム購入共通レシートバリデーションエラー
		public const long ReceiptItemBuyValidationFailed = 30501;
		
		// RCI-20502 アイテム購入対象存在しない
		public const long ReceiptItemBuyNotFound = 30502;
		
		// RCI-20500 アイテム購入対象レシート処理済み
		public const long ReceiptItemBuyRepugnant = 30503;

		// FRD-20601 ワンタイムキー不正
		public const long InvalidOnetimeKey = 30601;
		
		// FRD-20901 フレンド最大登録数超過
		public const long OwnerFriendMax = 30901;
		
		// FRD-20901 フレンド最大人数オーバー(申請送信)
		public const long SenderFriendMax = 30902;
		
		// FRD-20911 申請済み
		public const long AlreadySend = 30911;

		// GAC-21201 ガチャコイン不正
		public const long GachaCoinMinus = 31201;
		
		// GAC-21202 コンプリート済み
		public const long GachaCoinComplete = 31202;
		
		// GAC-21203 ガチャコイン付与枚数不正
		public const long GachaCoinNumIncorrect = 31203;

		// GAM-21301 ガチャメダル不正
		public const long GachaMedalMinus = 31301;
		
		// GAM-21302 コンプリート済み
		public const long GachaMedalComplete = 31302;
		
		// GAM-21303 ガチャコイン付与枚数不正
		public const long GachaMedalNumIncorrect = 31303;



		// HST-21401 ガチャコイン不足
		public const long HistoryCoinMinus = 31401;
		
		// HST-21601 ガチャメダル不足
		public const long HistoryMedalMinus = 31601;

		// GAR-21701 ガチャライトコロンプリートなし
		public const long GaraponCouponMinus = 31701;
		
		// GAR-21702 ガチャライトコロンプリートなし
		public const long GaraponCouponComplete = 31702;

		// BOH-21802 未定義
		public const long InviteCodeUnKnown = 31801;

		// BOH-21811 招待コード未存在
		public const long InviteCodeNotFound = 31811;
		
		// BOH-21812 上限(回数/期間)超過(すでに同じキャンペーンの招待コードを入力している場合含む)
		public const long InviteCodeLimitOrAlwaysRegist = 31812;

		// BOH-21813 自えんのコード
		public const long InviteCodeOwnerCode = 31813;
		
		// BOH-21821 cp招待コードで未存在
		public const long InviteCodeCpNotFound = 31821;
		
		// BOH-21822 cp招待コードで使い切り
		public const long InviteCodeCpAlwaysUse = 31822;
		
		// BOH-21823 cp招待コードで期限切れ
		public const long InviteCodeCpTimeLimit = 31823;
		
		// BOH-21824 cp招待コードで付与アイテム未存在
		public const long InviteCodeCpPresentNotFound = 31824;
		
		// BOH-21825 cp招待コードで複数アカウントに入力不可
		public const long InviteCodeCpOverLimit = 31825;


		// BOH-21801 シリアル招待コード未存在
		public const long InviteCodeSerialNotFound = 31801;
		
		// BOH-21832 シリアル招待コードで使い切り
		public const long InviteCodeSerialAlwaysUse = 31832;
		
		// BOH-21833 シリアル招待コードで期限切れ
		public const long InviteCodeSerialTimeLimit = 31833;
		
		// BOH-21834 シリアル招待コードで付与アイテム未存在
		public const long InviteCodeSerialPresentNotFound = 31834;
		
		// BOH-21835 シリアル招待コードで一度受け取ったことがある
		public const long InviteCodeSerialAlwaysReceive = 31835;

		// TAK-22101 引き継ぎ申請済みユーザー未存在
		public const long TakeOverAcceptNotFound = 32101;

		// TAK-22201 引き継ぎ確認済みユーザー未存在
		public const long TakeOverDoneNotFound = 32201;

		// TAK-22211 コンフィグ未存在
		public const long AuthCodeNotFound = 32211;

		// TAK-22210 同一ユーザー申請不正
		public const long AuthCodeSamePlayer = 32212;


		// PRS-22302 贈答者(もしくは受贈者)のアカウントが存在しない
		public const long PresentSendUserNotFound = 32301;
		
		// PRS-22302 送信回数時間制限オーバー
		public const long PresentSendTimeLimit = 32302;

		// PRS-22303 ないものを開こうとしている
		public const long PresentNotFound = 32303;

		// PRS-22303 上限オーバー
		public const long PresentTensionDaliyLimit = 32304;

		// STM-23000 以下デバッグ用のため参照箇所ナシ
		// LVR-23101 送られたプレイヤーLv種別が分類不能
		public const long OtomoLvNotFound = 32701;

		// NGW-23201 NGワードを含むニックネーム
		public const long NgWordReject = 33101;

		// LNC-23301 興味のあるニュース未存在
		public const long LoadingAnnounceNotFound = 33301;

		// RUN-24001 ラン開始時のPLのHP不足
		public const long RunStartHpShortage = 34101;
		
		// RUN-24001 ラン開始時に宣言した装備が他の装備と矛盾するもの
		// RUN-24001 ランダムで装備するようにしていて、装備がなかった
		// RUN-24001 一つ前のランのランザドルージュで生き返るは強制装備
		// RUN-24001 ランダムを選んだら一つ前のランの武者修行は強制装備
		// RUN-24001 ランザドルージュで生き返るを一つ前のランで発動させたが、今回のランで生き返るを使うを選択した
		public const long RunStartInvalidEquip = 34102;

		// RUN-24001 前トリガー引かれてないでしょう
		public const long RunStartItem1NoUse = 34103;

		// RUN-24001 前トリガー引かれてないでしょう
		public const long RunStartItem2NoUse = 34104;
		



		// GAM-21601 ガチャメダル不正
		public const long GachaBargainMinus = 31601;

		// GAM-31602 コンプリート済み
		public const long GachaBargainComplete = 31602;
		
		// GAM-31603 ガチャコイン付与枚数不正
		public const long GachaBargainNumIncorrect = 31603;
	}
}
