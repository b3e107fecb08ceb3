using UnityEngine;
using Kuchen;

namespace Modal
{
    /// <summary>
    /// 利用規約更新
    /// </summary>
    public class ModalTermsUpdate : ModalBase
    {
		/// <summary>
		/// Awake
		/// </summary>
		protected override void OnAwake(){

			// Escapeキーで閉じる機能を無効化.
			isEscapeKeyClose = false;
        }
    }
}
