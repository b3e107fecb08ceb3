/*
 * Tells the ground controller when this moving object touches the ground trigger colliders. An
 * "ExiterTrigger" contact removes the oldest ground group, and a "CreaterTrigger" contact appends
 * a new one. Each action fires at most once per enable, because OnEnable clears both flags. Enter,
 * stay and exit share the same logic, so a contact is caught even if only one of these callbacks
 * fires.
 */
using UnityEngine;


public class BattleExiterController : MonoBehaviour
{
	bool exitTrigger;
	bool createTrigger;
	BattleGroundController groundController;

	void OnEnable()
	{
		exitTrigger = false;
		createTrigger = false;
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		// Once both actions have fired, every later contact is ignored.
		if (exitTrigger && createTrigger) return;

		// The controller is looked up lazily on first contact and then reused.
		if (!groundController)
		{
			groundController = RefCache.Get<BattleGroundController>("BattleGroundController");
		}

		if (other.tag == "ExiterTrigger" && !exitTrigger)
		{
			this.exitTrigger = true;
			groundController.DeleteGroup();
		}
		else if (other.tag == "CreaterTrigger" && !createTrigger)
		{
			this.createTrigger = true;
			groundController.ExitedGroundPart();
		}
	}

	void OnTriggerStay2D(Collider2D other)
	{
		if (exitTrigger && createTrigger) return;
		
		if (!groundController)
		{
			groundController = RefCache.Get<BattleGroundController>("BattleGroundController");
		}

		if (other.tag == "ExiterTrigger" && !exitTrigger)
		{
			this.exitTrigger = true;
			groundController.DeleteGroup();
		}
		else if (other.tag == "CreaterTrigger" && !createTrigger)
		{
			this.createTrigger = true;
			groundController.ExitedGroundPart();
		}
	}

	void OnTriggerExit2D(Collider2D other)
	{
		if (exitTrigger && createTrigger) return;

		if (!groundController)
		{
			groundController = RefCache.Get<BattleGroundController>("BattleGroundController");
		}

		if (other.tag == "ExiterTrigger" && !exitTrigger)
		{
			this.exitTrigger = true;
			groundController.DeleteGroup();
		}
		else if (other.tag == "CreaterTrigger" && !createTrigger)
		{
			this.createTrigger = true;
			groundController.ExitedGroundPart();
		}
	}
}
