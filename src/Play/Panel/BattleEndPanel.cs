/*
 * End-of-round panel: shows the level reached, a best note when asked for, and a quit button whose
 * clicks go to listeners added through AddQuitListener.
 */
using UnityEngine.Events;

namespace Play.Panel
{
	public class BattleEndPanel : PanelBase
	{
		private int mLevel;
		private bool mIsHigh;
		private UnityEvent mQuitEvent = new UnityEvent();

		public BattleEndPanel(int level, bool isHigh)
		{
			mLevel = level;
			mIsHigh = isHigh;
		}

		public void Show()
		{
			AddText("level", "Level " + mLevel);
			if(mIsHigh)
			{
				AddText("best", "New best!");
			}
			// The button invokes the event at click time, so listeners added after Show still run.
			AddButton("quit", mQuitEvent.Invoke);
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
