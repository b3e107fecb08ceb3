using UnityEngine;
using Kuchen;
using GalmeNo.Topic;

/// <summary>
/// Base of the gacha screen's view parts. Awake runs OnAwake, then listens to the stored
/// GachaUserData of every tab ("Topic.Temp.Result.GachaUserData{type}", answered when the
/// controller requests the shown tab) and hands each one to SetView, which shows or hides the part
/// by its gachaType.
/// </summary>
public abstract class GachaPartsBase : MonoBehaviour
{
	private void Awake()
	{
		OnAwake();

		foreach (var gachaType in new[] { GachaMaster.GachaType.Coin, GachaMaster.GachaType.Medal, GachaMaster.GachaType.Event }) {
			this.Subscribe<GachaUserData>(Temp.MakeTopicResult(string.Format("GachaUserData{0}", gachaType)), SetView);
		}
	}

	protected virtual void OnAwake()
	{
	}

	protected abstract void SetView(GachaUserData gachaUserData);
}
