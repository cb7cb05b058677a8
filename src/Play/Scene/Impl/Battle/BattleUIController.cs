/*
 * Shows one view button while a round runs: the start event makes it, the finish event removes it,
 * and a click sends view_change over the scene's shared dispatcher.
 */
using Common.Event;
using Play.Panel;

namespace Play.Scene.Impl.Battle
{
	// From start to finish, a view button that switches the camera between board and player.
	public class BattleUIController : BattleController
	{
		private PanelBase mPanel = new PanelBase();

		public BattleUIController(BattleScene battleScene, BattleModel model, EventDispatcher eventDispatcher)
			: base(battleScene, model, eventDispatcher)
		{
		}

		public override void OnJoinScene()
		{
			base.OnJoinScene();
			eventDispatcher.AddEventListener("start", OnStart);
			eventDispatcher.AddEventListener("finish", OnFinish);
		}

		private void OnStart(IEvent evt)
		{
			// Closing first keeps a second start from leaving two view buttons on screen.
			mPanel.Close();
			mPanel.AddButton("view", OnViewClick);
		}

		private void OnViewClick()
		{
			eventDispatcher.Dispatch("view_change");
		}

		private void OnFinish(IEvent evt)
		{
			mPanel.Close();
		}

		public override void OnLeaveScene()
		{
			// Closing here also covers leaving in the middle of a round, when no finish event has
			// come.
			mPanel.Close();
			eventDispatcher.RemoveEventListener("start", OnStart);
			eventDispatcher.RemoveEventListener("finish", OnFinish);
			base.OnLeaveScene();
		}
	}
}
