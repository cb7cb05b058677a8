/*
 * What a scene calls on its controllers: join, each frame with elapsed seconds, then leave.
 */
namespace Play.Scene
{
	public interface ISceneController
	{
		void OnJoinScene();
		void Update(float time);
		void OnLeaveScene();
	}
}
