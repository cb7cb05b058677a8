// Stand-in for the Unity engine: events, buttons and text.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> mListeners = new List<UnityAction>();

		public void AddListener(UnityAction call) => mListeners.Add(call);
		public void RemoveListener(UnityAction call) => mListeners.Remove(call);

		public void Invoke()
		{
			foreach (UnityAction call in mListeners.ToArray())
			{
				call();
			}
		}
	}
}

namespace UnityEngine.UI
{
	public class Button : Component
	{
		public UnityEvent onClick = new UnityEvent();
	}

	public class Text : Component
	{
		public string text;
	}
}
