/*
 * Keeps a list of listeners for each event type string and, on Dispatch, hands every listener one
 * event object carrying the given data; other classes here inherit it to publish their own events.
 */
using System;
using System.Collections.Generic;

namespace Common.Event
{
	public class EventDispatcher
	{
		private class DispatchedEvent : IEvent
		{
			public object Data { get; set; }
		}

		private Dictionary<string, List<Action<IEvent>>> mListeners = new Dictionary<string, List<Action<IEvent>>>();

		public void AddEventListener(string type, Action<IEvent> listener)
		{
			List<Action<IEvent>> listeners;
			if(!mListeners.TryGetValue(type, out listeners))
			{
				listeners = new List<Action<IEvent>>();
				mListeners.Add(type, listeners);
			}
			// A listener added twice is called twice per dispatch, and RemoveEventListener takes
			// out only one of the copies.
			listeners.Add(listener);
		}

		public void RemoveEventListener(string type, Action<IEvent> listener)
		{
			List<Action<IEvent>> listeners;
			if(mListeners.TryGetValue(type, out listeners))
			{
				listeners.Remove(listener);
			}
		}

		// Listeners run in the order added, over a copy, so a listener may add or remove listeners.
		public void Dispatch(string type, object data = null)
		{
			List<Action<IEvent>> listeners;
			if(!mListeners.TryGetValue(type, out listeners))
			{
				return;
			}
			IEvent evt = new DispatchedEvent { Data = data };
			foreach(Action<IEvent> listener in listeners.ToArray())
			{
				listener(evt);
			}
		}
	}
}
