/*
 * Keeps an icon next to the local player's character and shows the sprite for the item held by an
 * ItemButton. Update retries InnerAwake until the button, local slot and matching player
 * controller are found. Each frame after that it swaps the sprite only when the item changed and
 * the button's animation has ended, then repositions the icon.
 */
using UnityEngine;

public class BattleItemIcon : MonoBehaviour {
	public GameObject itemButton;
	/// <summary>
	/// Last item index shown, compared with currentItem so the sprite is set only on a change.
	/// </summary>
	private int beforeItem;
	private int currentItem;
	public Sprite[] itemSprites;

	private BattlePlayerController player;

	private bool innerAwaked;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

		if (!innerAwaked) {
			InnerAwake ();
			return;
		}

		ItemButton itemButtonScript = itemButton.GetComponent<ItemButton> ();
		currentItem = itemButtonScript.GetCurrentItem();
		bool animEnd = itemButtonScript.GetAnimationEnd();

		// A change seen mid-animation is applied on the first frame after the animation ends,
		// because beforeItem is not updated until then.
		if(currentItem != beforeItem && animEnd){
			// スプライトを変更
			gameObject.GetComponent<SpriteRenderer>().sprite = itemSprites[currentItem];
			beforeItem = currentItem;
		}

		// Offset 2 units left of and 3.8 units above the player; z is kept.
		Vector3 pos = gameObject.transform.position; 
		pos.x = player.transform.position.x - 2f;
		pos.y = player.transform.position.y + 3.8f;
		gameObject.transform.position = pos;
	}

	private void InnerAwake () {

		// An Inspector-assigned button is kept; otherwise it is looked up by object name.
		itemButton = itemButton != null ? itemButton : GameObject.Find ("ItemButton");

		PlayersManager manager = PlayersManager.instance;
		
		int mySlot = manager.myStatus.slot;
		// Slot 0 is treated as unassigned, and initialization is retried next frame.
		if (mySlot == 0) return;
		
		if(manager.playerControllers.Count <= 0) return;
		
		player = manager.playerControllers.Find( m => m.Value.slot == mySlot ).Value;
		// Without a matching controller, innerAwaked stays false and the search repeats.
		if (!player) return;

		innerAwaked = true;
	}
}
