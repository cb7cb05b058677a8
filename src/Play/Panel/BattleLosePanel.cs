/*
 * A panel with two buttons, continue and quit, each forwarding its click to the listeners
 * registered for it.
 */
using UnityEngine.Events;

namespace Play.Panel
{
	// Offers one ad revive: continue, or quit to the end panel.
	public class BattleLosePanel : PanelBase
	{
		private UnityEvent mContinueEvent = new UnityEvent();
		private UnityEvent mQuitEvent = new UnityEvent();

		public void Show()
		{
			// The buttons invoke the events at click time, so listeners added after Show still
			// run; Close from PanelBase removes both buttons.
			AddButton("continue", mContinueEvent.Invoke);
			AddButton("quit", mQuitEvent.Invoke);
		}

		public void AddContinueListener(UnityAction listener)
		{
			mContinueEvent.AddListener(listener);
		}

		public void RemoveContinueListener(UnityAction listener)
		{
			mContinueEvent.RemoveListener(listener);
		}

		public void AddQuitListener(UnityAction listener)
		{
			mQuitEvent.AddListener(listener);
		}

		public void RemoveQuitListener(UnityAction listener)
		{
			mQuitEvent.RemoveListener(listener);
		}
	}
}
