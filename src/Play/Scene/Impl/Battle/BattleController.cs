/*
 * Base for battle controllers: keeps the scene, model and shared event dispatcher it is given and
 * offers empty virtual hooks for subclasses to override.
 */
using System;
using Common.Event;

namespace Play.Scene.Impl.Battle
{
	public class BattleController : ISceneController, IDisposable
	{
		protected BattleScene battleScene;
		protected BattleModel model;
		protected EventDispatcher eventDispatcher;
		public BattleController(BattleScene battleScene,BattleModel model,EventDispatcher eventDispatcher)
		{
			this.battleScene = battleScene;
			this.model = model;
			this.eventDispatcher = eventDispatcher;
		}

		public virtual void OnJoinScene()
		{
		}

		public virtual void Update(float time)
		{

		}

		public virtual void OnLeaveScene()
		{

		}

		public virtual void Dispose()
		{

		}


	}
}
