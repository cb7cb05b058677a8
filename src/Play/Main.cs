using Common.Touch;
using Play.Scene.Impl.Battle;
using UI;
using UnityEngine;

namespace Play
{
	// The start: joins the battle scene and feeds it touches and frames.
	public class Main : MonoBehaviour, IContext
	{
		public BattleScene Scene { get; private set; }

		void Start()
		{
			Scene = new BattleScene(this, gameObject);
			Scene.OnJoinScene();
		}

		void Update()
		{
			TouchManager.Instance.Update();
			Scene.Update(Time.deltaTime);
		}

		void OnDestroy()
		{
			Scene.OnLeaveScene();
		}
	}
}
