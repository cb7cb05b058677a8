/*
 * Handles the end of a round. On finish it plays the end sound and, when a rewarded ad is ready
 * and the model allows a revive, shows a lose panel; otherwise it goes straight to results.
 * Continue revives the player and dispatches start; quit, like the no-revive path, records the
 * score and best level and shows the end panel, whose own quit dispatches pre_start for a new
 * round.
 */
using Common.Event;
using Play.Panel;

namespace Play.Scene.Impl.Battle
{
	public class BattleEndController : BattleController
	{
		private BattleLosePanel mBattleLosePanel;
		private BattleEndPanel mBattleEndPanel;
		public BattleEndController(BattleScene battleScene,BattleModel model,EventDispatcher eventDispatcher)
			:base(battleScene,model,eventDispatcher)
		{
		}

		public override void OnJoinScene()
		{
			base.OnJoinScene();
			eventDispatcher.AddEventListener("finish",OnFinish);	
		}

		private void OnFinish(IEvent evt)
		{
			Audio.AudioManager.Instance.PlaySound("audio/sound_end");
			if(AdMob.AdRewardVideoView.IsAdResourcesInited && model.CanAdRevive())
			{
				mBattleLosePanel = new BattleLosePanel();
				mBattleLosePanel.AddContinueListener(OnLoseContinue);
				mBattleLosePanel.AddQuitListener(OnLoseQuit);
				mBattleLosePanel.Show();
			}
			else
			{
				OnBattleEnd();
			}
		}

		private void OnLoseContinue()
		{
			ClearBattleLosePanel();
			TalkingDataGA.OnEvent("AdVedioRevive");
			model.AdReviveCount += 1;
			// The player is put back on top of the target cell's stack before play resumes.
			battleScene.Player.position = battleScene.GetTop(model.TargetPosition);
			eventDispatcher.Dispatch("start");
		}

		private void OnLoseQuit()
		{
			ClearBattleLosePanel();
			OnBattleEnd();
		}

		private void OnBattleEnd()
		{
			TalkingDataGA.OnEvent("FinishGame");
			Social.SocialManager.Insance.ReportScore("LEADERBOARD_ID_PLACEHOLDER",model.Level);
			bool isHigh = false;
			// Strict comparison: equalling the best level is not shown as a new high.
			if(LocalStore.BestLevel < model.Level)
			{
				isHigh = true;
				LocalStore.BestLevel = model.Level;
			}
			mBattleEndPanel = new BattleEndPanel(model.Level,isHigh);
			mBattleEndPanel.AddQuitListener(OnQuit);
			mBattleEndPanel.Show();
			if(AdMob.AdInterstitialView.IsAdResourcesInited)
			{
				TalkingDataGA.OnEvent("AdInterstitial");
				AdMob.AdInterstitialView.Show();
			}
		}

		private void OnQuit()
		{
			ClearBattleEndPanel();
			eventDispatcher.Dispatch("pre_start");
		}

		private void ClearBattleEndPanel()
		{
			// Listeners are removed before closing; with no panel open this does nothing, so
			// OnLeaveScene can call both clear methods whatever panel is showing.
			if(mBattleEndPanel != null)
			{
				mBattleEndPanel.RemoveQuitListener(OnQuit);
				mBattleEndPanel.Close();
				mBattleEndPanel = null;
			}
		}

		private void ClearBattleLosePanel()
		{
			if(mBattleLosePanel != null)
			{
				mBattleLosePanel.RemoveContinueListener(OnLoseContinue);
				mBattleLosePanel.RemoveQuitListener(OnLoseQuit);
				mBattleLosePanel.Close();
				mBattleLosePanel = null;
			}
		}

		public override void OnLeaveScene()
		{
			ClearBattleEndPanel();
			ClearBattleLosePanel();
			eventDispatcher.RemoveEventListener("finish",OnFinish);
			base.OnLeaveScene();
		}

}
}
