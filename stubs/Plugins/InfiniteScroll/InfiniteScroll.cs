// Stand-in for the InfiniteScroll base (a uGUI list that reuses a fixed number of rows): at Start it
// makes instantiateItemCount copies of the row template itemBase under its object, one row size
// apart, and hands each row's index and object to onUpdateItem and to the row's own handler
// OnUpdateItem(int, GameObject), the one each list's rows have. Rows are not recycled on scrolling.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace InfiniteScroll
{
	public class InfiniteScroll : MonoBehaviour
	{
		public enum Direction
		{
			Vertical,
			Horizontal,
		}

		[Serializable]
		public class OnItemPositionChange : UnityEvent<int, GameObject>
		{
		}

		public RectTransform itemBase;
		public int instantiateItemCount = 9;
		public Direction direction = Direction.Vertical;
		public OnItemPositionChange onUpdateItem = new OnItemPositionChange();

		protected virtual void Start()
		{
			if (itemBase == null) return;
			itemBase.gameObject.SetActive(false);
			float size = direction == Direction.Vertical ? itemBase.sizeDelta.y : itemBase.sizeDelta.x;
			for (int i = 0; i < instantiateItemCount; i++) {
				RectTransform item = Instantiate(itemBase);
				item.SetParent(transform, false);
				item.name = i.ToString();
				item.anchoredPosition = direction == Direction.Vertical ? new Vector2(0f, -size * i) : new Vector2(size * i, 0f);
				item.gameObject.SetActive(true);
				onUpdateItem.Invoke(i, item.gameObject);
				foreach (var row in item.GetComponents<MonoBehaviour>())
					row.GetType().GetMethod("OnUpdateItem", new[] { typeof(int), typeof(GameObject) })?.Invoke(row, new object[] { i, item.gameObject });
			}
		}
	}
}
