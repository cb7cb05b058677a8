/*
 * Base for scenes: holds the context and the resource GameObject for subclasses, plus a list of
 * controllers that subclasses fill with AddSceneController before OnJoinScene.
 */
using System.Collections.Generic;
using UI;
using UnityEngine;

namespace Play.Scene
{
	/// <summary>
	/// Hands joining, each frame and leaving to its controllers, in the order they were added.
	/// </summary>
	public class SceneBase
	{
		protected IContext context;
		protected GameObject resGameObject;
		private List<ISceneController> mControllers = new List<ISceneController>();

		public SceneBase(IContext context, GameObject resGameObject)
		{
			this.context = context;
			this.resGameObject = resGameObject;
		}

		/// <summary>
		/// A controller added after OnJoinScene still gets Update and OnLeaveScene calls, but never
		/// its own OnJoinScene.
		/// </summary>
		protected void AddSceneController(ISceneController controller)
		{
			mControllers.Add(controller);
		}

		public virtual void OnJoinScene()
		{
			foreach(ISceneController controller in mControllers)
			{
				controller.OnJoinScene();
			}
		}

		public virtual void Update(float time)
		{
			foreach(ISceneController controller in mControllers)
			{
				controller.Update(time);
			}
		}

		/// <summary>
		/// Leaving runs in the same order as joining, not in reverse.
		/// </summary>
		public virtual void OnLeaveScene()
		{
			foreach(ISceneController controller in mControllers)
			{
				controller.OnLeaveScene();
			}
		}
	}
}
