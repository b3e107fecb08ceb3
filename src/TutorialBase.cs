/*
 * Steps through the GameObjects in viewList as tutorial pages, one per click, showing only the
 * current page. listIndex is 1-based, and Awake shows page 1. With three pages, three more clicks
 * on the full-screen collider reach ClickLastEvent, which closes the dialog unless a subclass
 * overrides it.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialBase : DialogBase
{
	private int listIndex = 0;
	
	public List<GameObject> viewList = new List<GameObject>() {};
	private int  listCount = 1;

	protected override void Awake()
	{
		listCount = viewList.Count;
		// With an empty list, Close runs here, and the call below still reaches ClickLastEvent
		// because 0 >= 0.
		if(listCount == 0){
			Close(gameObject);
		}
		OnClickViewList(gameObject);
	}

	private void ViewList()
	{
		int cnt = 1;
		Vector3 size = new Vector3(Screen.width,Screen.height,1);
		
		foreach(GameObject obj in viewList)
		{
			if(cnt == listIndex)
			{
				// The collider is sized to the whole screen, so a click anywhere advances the
				// page.
				obj.AddComponent<BoxCollider>();
				obj.GetComponent<BoxCollider>().size = size;
				
				
				obj.AddComponent<UIButton>();
				UIButton button  = obj.GetComponent<UIButton>();
				button.hover = new Color(1f,1f,1f,1f);
				button.pressed = new Color(1f,1f,1f,1f);
				
				UIEventListener.Get(obj).onClick = OnClickViewList;
				obj.SetActive(true);
			}
			else
			{
				obj.SetActive(false);
			}
			cnt++;
		}
	}
	
	public void OnClickViewList(GameObject go)
	{
		if(listIndex >=listCount)
		{
			ClickLastEvent();
			return;
		}
		listIndex++;
		ViewList();
		ClickNextEvent(listIndex);
	}

	virtual protected void ClickNextEvent(int index)
	{
		
	}
	virtual protected void ClickLastEvent()
	{
		Close(gameObject);
	}
}
