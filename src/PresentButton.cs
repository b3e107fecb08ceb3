/*
 * On click, parses this button's own object name as an integer and asks the InBoxPresent on the
 * DialogChild object to receive that single item.
 */
using UnityEngine;

public class PresentButton : MonoBehaviour
{
	public void OnClick ()
	{

		// The object name must be numeric, because int.Parse throws otherwise.
		int num = int.Parse (gameObject.name);

		InBoxPresent _obj = GameObject.Find("DialogChild").GetComponent<InBoxPresent>();
	
		if (_obj != null) {
			_obj.OnClickReceiveOne(num);
		}
	}
}
