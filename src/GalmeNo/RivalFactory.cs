/*
 * Spawns rival runners from a server response and releases them into the run one at a time.
 * SetRivals parses the list, sorts it by x and restarts the Execution coroutine. Execution waits
 * for the player, creates each rival hidden with a name tag, and may create one demo runner. It
 * then activates each queued rival once the player gets close enough, and finally removes this
 * component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GalmeNo
{
	[RequireComponent(typeof(PlayerFactory))]
	public class RivalFactory : MonoBehaviour
	{
		/// <summary>
		/// Holds one rival's parsed entry; controller stays null until its instance is created, and
		/// Execution polls on that.
		/// </summary>
		public class RivalData
		{
			public string playerID { get; private set; }
			public string name { get; private set; }
			public int cosplayID { get; private set; }
			public float x { get; private set; }
			public RivalPlayerController controller { get; set; }
			public RivalData(Dictionary<string, object> data)
			{
				playerID = data["player_id"].ToString();
				name = data["name"].ToString();
				cosplayID = data["cosplay_id"].ToInt();
				// Stored x is the response value times 3.34, so 10 becomes 33.4.
				x = data["x"].ToFloat() * 3.34f;
				controller = null;
			}
		}
		Queue<RivalData> rivals;

		const float rivalVx = 4f;
		const float appearanceX = 32f;

		// リスト設定
		public void SetRivals(Dictionary<string, object> response)
		{
			// A missing or empty list leaves any earlier queue and coroutine untouched.
			if (!response.ContainsKey("marathon_rival_list")) return;
			var unorderedList = new List<RivalData>();
			foreach (var item in (List<object>)response["marathon_rival_list"])
				unorderedList.Add(new RivalData((Dictionary<string, object>)item));
			if (unorderedList.Count <= 0) return;
			// Ascending x, so the queue's head is the nearest rival and rivals appear in order of
			// distance.
			unorderedList.Sort(delegate(RivalData lhs, RivalData rhs) { return lhs.x == rhs.x ? 0 : lhs.x < rhs.x ? -1 : 1; });
			rivals = new Queue<RivalData>(unorderedList);
			// Stopping by name first keeps a single Execution running when the list is set again.
			StopCoroutine("Execution");
			StartCoroutine("Execution");
		}

		IEnumerator Execution()
		{
			yield return new WaitWhile(() =>
			{
				return RunCommon.player == null;
			});
			var playerFactory = GetComponent<PlayerFactory>();
			var playerTransform = RunCommon.player.transform;
			var layerNo = 0;
			var count = 0;
			RivalData demoRival = null;
			foreach (var rival in rivals)
			{
				// 生成
				playerFactory.CreateRivalAsync(
					(GameData.effectSetting == 0 ? 1000 : rival.cosplayID),
					(GameObject instance) =>
					{
						instance.name = string.Format("rival:{0}", rival.name);
						var wk = instance.transform.position;
						wk.x = rival.x;
						instance.transform.position = wk;
						rival.controller = instance.GetComponent<RivalPlayerController>();
						rival.controller.SetID(rival.playerID);
						rival.controller.SetLayerNo(layerNo + 1);
						// タグ
						var tag = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/MarathonTag"));
						var tagController = tag.GetComponent<MarathonTag>();
						tagController.Initialize(instance.transform, rival.name);
						instance.SetActive(false);
						// layerNo cycles 0 to 3, so successive rivals get layers 1, 2, 3, 4, 1 and
						// so on.
						layerNo = (layerNo + 1) % 4;
					},
					(string errorMessage) =>
					{
					}
				);
				++count;
				// The argument falls as 1, 1/2, 1/3 with each rival; a true result makes this
				// rival the demo candidate, replacing any earlier one.
				if (Util.TrueOrFalse(1f / count))
				{
					demoRival = rival;
				}
				// The next rival is not requested until this one's callback has set controller,
				// which also keeps layerNo in step.
				yield return new WaitWhile(() =>
				{
					return rival.controller == null;
				});
			}
			if (demoRival != null)
			{
				playerFactory.CreateMarathonDemoAsync(
					(GameData.effectSetting == 0 ? 1000 : demoRival.cosplayID),
					(GameObject instance) =>
					{
						// タグ
						var tag = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/MarathonTag"));
						var tagController = tag.GetComponent<MarathonTag>();
						tagController.Initialize(instance.transform, demoRival.name);
					},
					(string errorMessage) =>
					{
					}
				);
				yield return new WaitUntil(() =>
				{
					return RunCommon.scene.initialized;
				});
			}
			// SetRivals returns on an empty list, so the queue holds at least one rival here.
			do
			{
				var rival = rivals.Peek();
				// 出現位置まで待つ
				yield return new WaitWhile(() =>
				{
					// With baseVelocityX 10, vx is 2 and rx is x minus 8, so a rival at x 100
					// appears once the player passes x 60.
					var vx = RunCommon.player.baseVelocityX - 8f;
					var rx = rival.x - vx * rivalVx;
					return rx - playerTransform.position.x > appearanceX;
				});
				// 出現
				var controller = rival.controller;
				var pos = playerTransform.position;
				// The rival is placed 32 ahead of the player rather than at its own x.
				pos.x += appearanceX;
				pos.y = 4f;
				controller.transform.position = pos;
				var velocityX = RunCommon.player.baseVelocityX - 8f;
				controller.SetVelocityX(velocityX);
				controller.gameObject.SetActive(true);
				// Dequeue comes only after activation, so Peek sees the next rival not yet shown.
				rivals.Dequeue();
			} while (rivals.Count > 0);
			// Only this component is destroyed; its GameObject and the spawned rivals stay.
			Destroy(this);
		}
	}
}
