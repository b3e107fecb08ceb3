/*
 * Owns a group of ivy children and the pumpkin they hold, and re-arms them each time it is
 * enabled. After the scene initializes, it caches the pumpkin's controller. Init moves the pumpkin
 * to the group's position, clears its hit flag and activates it along with every inactive child,
 * and Wait holds until the pumpkin is active. Live ends when the pumpkin is deactivated or marks
 * itself hit-dead. Dead then calls DeadIvy on each active child that has an IvyController.
 */
using System.Collections.Generic;
using UnityEngine;

public class PumpkinIvysController : MonoBehaviour {
	private enum State {
		Construct,
		Init,
		Wait,
		Live,
		Dead,
	}

	public GameObject pumpkinObject;

	private PumpkinController pumpkinController;
	bool constructed = false;
	StateMachine<State> stateMachine;

	void Awake() {
		stateMachine = new StateMachine<State>();
		stateMachine.Add(State.Construct, null				 ,ConstructUpdate, null);
		stateMachine.Add(State.Init,			null				 ,InitUpdate, null);
		stateMachine.Add(State.Wait,			null				 ,WaitUpdate, null);
		stateMachine.Add(State.Live,			null				 ,LiveUpdate, null);
		stateMachine.Add(State.Dead,			DeadEnter		,null		, null);
		stateMachine.SetState(State.Construct);

		UpdateProxy.Add(UpdateImpl);
	}

	void OnEnable() {
		if (stateMachine == null) return;
		stateMachine.SetState((constructed) ? State.Init : State.Construct);

		UpdateProxy.Add(UpdateImpl);
	}

	void OnDisable() {
		UpdateProxy.Remove(UpdateImpl);
	}

	void UpdateImpl() {
		if (Time.deltaTime > 0) {
			stateMachine.Update();
		}
	}

	void ConstructUpdate() {
		if (RunCommon.scene == null || !RunCommon.scene.initialized) return;

		pumpkinController = pumpkinObject.GetComponent<PumpkinController>();

		constructed = true;

		stateMachine.SetState(State.Init);
	}

	void InitUpdate() {
		pumpkinObject.transform.position = transform.position;
		// Clearing the flag here matters because Live would otherwise end at once on a pumpkin
		// reused after an earlier defeat.
		pumpkinController.isPumpkinHitDead = false;
		pumpkinObject.SetActive(true);

		IvysActive();

		stateMachine.SetState(State.Wait);
	}

	void WaitUpdate() {
		if (!pumpkinObject.activeSelf) return;
		stateMachine.SetState(State.Live);
	}

	void LiveUpdate() {
		if (pumpkinObject.activeSelf && !pumpkinController.isPumpkinHitDead) return;
		stateMachine.SetState(State.Dead);
	}

	void DeadEnter() {
		FadeOutIvys();
	}

	void IvysActive() {
		foreach (Transform ivy in transform) {
			if (ivy.gameObject.activeSelf == true) {
				continue;
			}
			ivy.gameObject.SetActive(true);
		}
	}

	void FadeOutIvys() {
		// Children without an IvyController, or already inactive, are skipped, so only live ivies
		// receive DeadIvy.
		foreach (Transform ivy in transform) {
			IvyController ivyController = ivy.GetComponent<IvyController>();
			if (null == ivyController) {
				continue;
			}
			if (ivy.gameObject.activeSelf != true) {
				continue;
			}

			ivyController.DeadIvy();
		}
	}
}
