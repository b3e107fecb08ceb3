/*
 * Counts events per key 1 to 4 in two tables, using the mutated table while isMutated is set, and
 * notifies observers after each count.
 */
using System.Collections.Generic;

public class EventCount : Observable {
	public bool isMutated;

	public EventCount () {
		normalCounts = new Dictionary<int, int>() {
			{ 1, 0 },
			{ 2, 0 },
			{ 3, 0 },
			{ 4, 0 },
		};
		mutateCounts = new Dictionary<int, int>() {
			{ 1, 0 },
			{ 2, 0 },
			{ 3, 0 },
			{ 4, 0 },
		};
	}

	public Dictionary<int, int> normalCounts { get; private set; }
	public Dictionary<int, int> mutateCounts { get; private set; }

	public void CountUp ( int key ) {
		CountUpImplements( isMutated ? mutateCounts : normalCounts, key );
	}

	void CountUpImplements ( Dictionary<int, int> counts, int key ) {
		// A key outside 1 to 4 throws KeyNotFoundException.
		++counts[ key ];
		NotifyObservers();
	}
}
