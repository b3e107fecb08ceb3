/*
 * Defines the abstract base every packet derives from: a readonly id fixed at construction and a
 * Read/Write pair each subclass implements for its own payload. Each Read must consume exactly the
 * fields its Write emits, in the same order and types, because nothing in a payload marks field
 * boundaries.
 */
using UnityEngine;
using System.IO;

namespace OnlineRunner
{
	public abstract class Packet
	{
        /// <summary>
        /// Backed by byte, so every value must stay within 0 to 255.
        /// </summary>
        public enum ID : byte
        {
            // 部屋入室後から部屋退室までのシーンごとの定義
            LOBBY_INFO = 10,    //! ホスト→クライアント 自分以外のクライアント情報を送出する
            MEMBER_STATUS = 11, //! ルーム内のメンバーの情報
            IN_GAME   = 12,     //! バトル

            MISSION_INFO = 13,  //! ミッション情報
            AREA_INFO = 14,     //! エリア情報

            LOAD_READY = 15,    //! ロード完了
            PEER_DISCONNECTED = 16,   //! 切断されたことを通知する

            GAME_READY = 20,    //! ゲーム開始合図
            
            GAME_RESULT = 23,

            ROUND_START = 24,   //! スタート
            PART_END    = 25,   //! ゲーム終了

            BATTLE_STATUS	= 30,
            STAGE_INFO		= 31,
            BANANA			= 32,
            BANANA_DAMAGE	= 33,
            JUMP			= 34,
            GLIDE			= 35,
            SPIN			= 36,
            POSITION		= 37,
            DEAD			= 38,
            MISSION_COUNT	= 39,
            UNRIVAL_MODE	= 40,
            ROCKET_MODE		= 41,
            SPEED_CHENGE	= 42,
            LADDER          = 43,
            BARRIER         = 44,

            PART_RESULT     = 50,   //! 結果をサーバに通知する
            NEXT_BATTLE     = 51,   //! 次のステージへ進む
            END_BATTLE      = 52,   //! オンラインランナー終了
        }


        public readonly ID id;

		public abstract void Read( BinaryReader reader );

        public abstract void Write( BinaryWriter writer );

        /// <summary>
        /// Subclasses pass their fixed ID constant; id is readonly, so a packet's type cannot
        /// change after construction.
        /// </summary>
        public Packet( ID id ) 
        {
            this.id = id;
        }
	}
}
