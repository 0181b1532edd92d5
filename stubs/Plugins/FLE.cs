// Stand-in for the UnionAssets "FLE" event kit (CEvent and the event dispatcher).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnionAssets.FLE
{
	public class CEvent
	{
		public object data;

		public CEvent(string name, object data, EventDispatcher dispatcher)
		{
			this.data = data;
		}
	}

	/// Listeners by event name, plain (Action) or taking the event (Action<CEvent>).
	public class EventDispatcher : MonoBehaviour
	{
		[NonSerialized] Dictionary<string, List<Delegate>> listeners;

		void Add(string name, Delegate d)
		{
			List<Delegate> list;
			if (listeners == null) listeners = new Dictionary<string, List<Delegate>>();
			if (!listeners.TryGetValue(name, out list)) listeners[name] = list = new List<Delegate>();
			list.Add(d);
		}

		void Remove(string name, Delegate d)
		{
			List<Delegate> list;
			if (listeners != null && listeners.TryGetValue(name, out list)) list.Remove(d);
		}

		public void addEventListener(string name, Action handler) { Add(name, handler); }
		public void addEventListener(string name, Action<CEvent> handler) { Add(name, handler); }
		public void removeEventListener(string name, Action<CEvent> handler) { Remove(name, handler); }

		/// Calls the listeners registered when the dispatch starts (they may add or remove others).
		public void dispatch(string name, object data = null)
		{
			List<Delegate> list;
			if (listeners == null || !listeners.TryGetValue(name, out list)) return;
			CEvent e = new CEvent(name, data, this);
			foreach (Delegate d in list.ToArray()) {
				if (d is Action a) a();
				else ((Action<CEvent>)d)(e);
			}
		}
	}
}
