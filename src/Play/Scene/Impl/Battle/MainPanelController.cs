/*
 * Shows a start button each time pre_start fires; pressing it removes the button and sends
 * request_start, leaving the round's start to whatever listens for it.
 */
using Common.Event;
using Play.Panel;

namespace Play.Scene.Impl.Battle
{
	// The main panel: its start button asks for a round.
	public class MainPanelController : BattleController
	{
		private PanelBase mPanel = new PanelBase();

		public MainPanelController(BattleScene battleScene, BattleModel model, EventDispatcher eventDispatcher)
			: base(battleScene, model, eventDispatcher)
		{
		}

		public override void OnJoinScene()
		{
			base.OnJoinScene();
			eventDispatcher.AddEventListener("pre_start", OnPreStart);
		}

		private void OnPreStart(IEvent evt)
		{
			mPanel.Close();
			mPanel.AddButton("start", OnStartClick);
		}

		private void OnStartClick()
		{
			// Closing before the dispatch keeps any button that a listener re-creates through
			// pre_start during that dispatch.
			mPanel.Close();
			eventDispatcher.Dispatch("request_start");
		}

		public override void OnLeaveScene()
		{
			mPanel.Close();
			eventDispatcher.RemoveEventListener("pre_start", OnPreStart);
			base.OnLeaveScene();
		}
	}
}
