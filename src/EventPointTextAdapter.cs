/*
 * Shows a long data source as text that counts up toward the source's value over several frames
 * instead of jumping. Each notification starts at most one counting coroutine, guarded by trigger.
 * Assigning source moves the observer registration from the old source to the new one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EventPointTextAdapter : IObserver {

	static readonly long[] specifiedValue = new long[] {
		   31,  317,   3179,   31793,    317931, long.MaxValue
	};
	static readonly long[] increasedValue = new long[] {
		    1,   13,    137,    1379,     13791,      137913
	};
	const string FORMAT_STRING = "{0:#,0}&";

	long renderingValue;
	bool trigger;

	public DataSource<long> source {
		private get { return source__; }
		set {
			if ( source__ != null ) {
				source__.RemoveObserver( this );
				source__ = null;
			}
			if ( value != null ) {
				value.AddObserver( this );
				source__ = value;
			}
		}
	}
	DataSource<long> source__;

	public SpriteText renderer { private get; set; }

	public EventPointTextAdapter ( SpriteText renderer, DataSource<long> source ) {
		this.source = source;
		this.renderer = renderer;
		this.renderer.text = string.Format( FORMAT_STRING, renderingValue );
	}

	void IObserver.OnNotify () {
		if ( !trigger ) {
			trigger = true;
			CoroutineProxy.Execution( UpdateCoroutine() );
		}
	}
	
	System.Collections.IEnumerator UpdateCoroutine () {
		while ( source.currentValue > renderingValue ) {
			renderer.text = string.Format( FORMAT_STRING, renderingValue );
			yield return null;
			long differenceValue = source.currentValue - renderingValue;
			// The step grows with the remaining gap; e.g. a gap of 500 is under 3179, so 137 is
			// added this frame, and a gap under 31 adds 1.
			for ( int i = 0; i < specifiedValue.Length; ++i ) {
				if ( differenceValue < specifiedValue[ i ] ) {
					renderingValue += increasedValue[ i ];
					break;
				}
			}
		}
		// Snapping to the exact value also covers a source that has dropped below the shown value.
		renderingValue = source.currentValue;
		renderer.text = string.Format( FORMAT_STRING, renderingValue );
		trigger = false;
		yield return null;
		yield break;
	}
}
