/*
 * Keeps the UFO event score: each executed event number adds a table value plus a normal or
 * mutated bonus to the capped event point and counts the event. Construction registers the event
 * as "UFOEvent" and spawns the feint UFO emitter.
 */
using UnityEngine;
using System.Collections.Generic;

public class UFOEvent : IEvent {
	public EventPoint point { get; private set; }
	public EventCount count { get; private set; }
	EventPointTextAdapter adapter;

	public bool isMutated { get; private set; }
	public bool isRareUp { get; private set; }

	Dictionary<int, int> ufoPoints {
		get { return RunParameter.instance.addEventPoint; }
	}

	int additionalPoint {
		get { return isMutated ? additionalPointMutate : additionalPointNormal; }
	}

	int additionalPointNormal;
	int additionalPointMutate;

	public UFOEvent () {
		count = new EventCount();
		RefCache.Set( "UFOEvent", this );
		Object.Instantiate( Resources.Load<GameObject>( "Prefabs/Factorys/FeintUFOEmitter" ) );
	}

	public void SetSpriteText ( SpriteText renderer ) {
		if ( point != null ) {
			adapter = new EventPointTextAdapter( renderer, point );
		}
	}

	public void SetMaxEventPoint ( long value ) {
		// Only the first call creates the point, so later maximums are ignored; this must run
		// before SetSpriteText and any Execution.
		point = point ?? new EventPoint( value );
	}

	public void SetAdditionalPoint ( int normalValue, int mutateValue ) {
		additionalPointNormal = normalValue;
		additionalPointMutate = mutateValue;
	}

	public void SetMutated () {
		isMutated = true;
		count.isMutated = true;
	}

	public void SetRareUp () {
		isRareUp = true;
	}

	void IEvent.Execution ( int eventNo ) {
		if ( ufoPoints.Count > 0 ) {
			// E.g. a table value of 100 for event 2 plus a mutated bonus of 50 adds 150.
			point.Add( ufoPoints[ eventNo ] + additionalPoint );
			count.CountUp( eventNo );
		}
	}
}
