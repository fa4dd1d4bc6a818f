// Stand-in for NGUI's EventDelegate: a callback given as a script's method by name.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Finds only a parameterless method by name, while NGUI's EventDelegate can also pass parameters.
/// </summary>
[Serializable]
public class EventDelegate {
	public MonoBehaviour target;
	public string methodName;

	public EventDelegate (MonoBehaviour _target, string _methodName) {
		target = _target;
		methodName = _methodName;
	}

	public void Execute () {
		if (target) {
			BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			target.GetType().GetMethod(methodName, flags, null, Type.EmptyTypes, null).Invoke(target, null);
		}
	}

	public static void Execute (List<EventDelegate> _list) {
		foreach (EventDelegate d in _list) {
			d.Execute();
		}
	}
}
