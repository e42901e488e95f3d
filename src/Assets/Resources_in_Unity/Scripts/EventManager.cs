/*
 * Keeps, for each event type string, a list of target GameObjects with method names, and delivers
 * a CustomEvent to each target through Unity's SendMessage. Registration rejects empty arguments
 * and exact (target, method) duplicates. Removal drops every method of a target under one type.
 * Dispatch first prunes destroyed targets, then sends over a snapshot, so receivers may add or
 * remove listeners while delivery is running.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 이벤트 종류별로 (오브젝트, 함수 이름) 리스너를 모아 두고, dispatchEvent 때 listener.SendMessage(함수, 이벤트) 한다.
/// SingletonMono&lt;EventManager&gt;.Instance 로 쓴다.
/// </summary>
public class EventManager : SingletonMono<EventManager>
{
	private class Listener
	{
		public GameObject target;
		public string function;
	}

	/// <summary>
	/// Lists are created on first registration and stay in the dictionary even after they become
	/// empty.
	/// </summary>
	private Dictionary<string, List<Listener>> listeners_ = new Dictionary<string, List<Listener>>();

	public bool addEventListener(string eventType, GameObject listener, string function)
	{
		if (string.IsNullOrEmpty(eventType) || null == listener || string.IsNullOrEmpty(function))
		{
			return false;
		}

		List<Listener> list;
		if (!listeners_.TryGetValue(eventType, out list))
		{
			list = new List<Listener>();
			listeners_.Add(eventType, list);
		}

		// Only the exact pair counts as a duplicate. The same target may register a different
		// function name under one type and then receives the event once per function.
		foreach (Listener item in list)
		{
			if (item.target == listener && item.function == function)
			{
				return false;
			}
		}

		Listener newListener = new Listener();
		newListener.target = listener;
		newListener.function = function;
		list.Add(newListener);
		return true;
	}

	public bool removeEventListener(string eventType, GameObject listener)
	{
		List<Listener> list;
		if (!listeners_.TryGetValue(eventType, out list))
		{
			return false;
		}
		// Removes every entry for the target, whatever its function. Entries whose object has been
		// destroyed are left for dispatchEvent to prune.
		return list.RemoveAll(item => item.target == listener) > 0;
	}

	public bool checkEventListener(string eventType, GameObject listener)
	{
		List<Listener> list;
		if (!listeners_.TryGetValue(eventType, out list))
		{
			return false;
		}
		foreach (Listener item in list)
		{
			if (item.target == listener)
			{
				return true;
			}
		}
		return false;
	}

	public bool dispatchEvent(CustomEvent evt)
	{
		List<Listener> list;
		// A null type never matches, and an empty type cannot have listeners, because
		// addEventListener refuses it.
		if (null == evt || null == evt.type || !listeners_.TryGetValue(evt.type, out list))
		{
			return false;
		}

		// 없어진 오브젝트는 빼고, 리스너가 도중에 목록을 바꿔도 되게 복사해서 보낸다.
		list.RemoveAll(item => null == item.target);
		Listener[] targets = list.ToArray();
		foreach (Listener item in targets)
		{
			// A target destroyed by an earlier receiver during this same dispatch is caught here,
			// because Unity's null comparison treats destroyed objects as null.
			if (null != item.target)
			{
				item.target.SendMessage(item.function, evt, SendMessageOptions.DontRequireReceiver);
			}
		}
		// True when at least one live listener was found. It does not show whether any method ran,
		// because DontRequireReceiver ignores targets that lack the function.
		return targets.Length > 0;
	}
}
