// Stand-in for NGUI's EventDelegate: a parameterless callback, given either as a delegate or as a
// target component and the name of one of its methods (what the inspector wires; called by
// reflection, parameters unset; serialized, so a prefab's wired button is wired in its copies). Lists of them
// are run in order by Execute.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	public bool oneShot;

	readonly Callback mCallback;
	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	public bool Execute()
	{
		if (mCallback != null) {
			mCallback();
			return true;
		}
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
		// A method with parameters gets what the inspector set for them: here nothing, so null
		// (a value type's default), as NGUI passes unset parameters.
		MethodInfo m = mTarget.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
			.Where(x => x.Name == mMethodName).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
		if (m == null) return false;
		m.Invoke(mTarget, m.GetParameters().Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray());
		return true;
	}

	bool Same(Callback call)
	{
		return mCallback != null && mCallback.Equals(call);
	}

	// Runs every delegate of the list in order (a copy, so the callbacks may change the list);
	// one-shot delegates are then removed.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray()) {
			if (del == null) continue;
			del.Execute();
			if (del.oneShot) list.Remove(del);
		}
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		EventDelegate del = new EventDelegate(callback);
		Set(list, del);
		return del;
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		list.Clear();
		list.Add(del);
	}

	// Adds the callback unless the list already holds it.
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		foreach (EventDelegate d in list) {
			if (d != null && d.Same(callback)) return d;
		}
		EventDelegate del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}

	public static void Add(List<EventDelegate> list, EventDelegate del)
	{
		if (!list.Contains(del)) list.Add(del);
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		return list.RemoveAll(d => d != null && d.Same(callback)) > 0;
	}
}
