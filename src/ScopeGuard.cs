using System;
using UnityEngine;

/// <summary>
/// Runs the given actions in order when it is disposed, for use with using blocks.
/// </summary>
public class ScopeGuard : OnDisposable
{
	readonly Action[] actions;

	public ScopeGuard(params Action[] actions)
	{
		this.actions = actions;
	}

	protected override void OnDispose()
	{
		if (this.actions == null)
        {
            return;
        }
		foreach (var action in this.actions)
		{
			if (action == null)
            {
                continue;
            }
			// An exception here stops the remaining actions and leaves the guard undisposed.
			action();
		}
	}
}
