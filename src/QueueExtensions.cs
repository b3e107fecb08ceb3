/*
 * Adds Empty() to Queue<T>, true when its Count is zero.
 */
using System.Collections.Generic;

public static class QueueExtensions
{
	public static bool Empty<T>(this Queue<T> queue)
	{
		return queue.Count == 0;
	}
}
