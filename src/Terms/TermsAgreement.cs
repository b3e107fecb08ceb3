using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Terms
{
	/// <summary>
	/// 利用規約 同意スイッチ
	/// </summary>
	public class TermsAgreement : MonoBehaviour {
		
		public UnityEvent events = new UnityEvent();
		
		/// <summary>
		/// トリガーイベント
		/// </summary>
		/// <param name="other"></param>
		void OnTriggerEnter2D(Collider2D other){
			
			// Fires on every 2D trigger entry, from any collider, each time.
			if(events != null){
				events.Invoke();
			}
		}
	}
}
