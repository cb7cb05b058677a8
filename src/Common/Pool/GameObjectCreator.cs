/*
 * Pool hooks for GameObjects: clones the prefab when the pool has nothing stored, shows a reused
 * object again and hides a released one.
 */
using UnityEngine;

namespace Common.Pool
{
	public class GameObjectCreator : IPoolCreator<GameObject>
	{
		private GameObject mPrefab;

		public GameObjectCreator(GameObject prefab)
		{
			mPrefab = prefab;
		}

		public GameObject Create()
		{
			return Object.Instantiate(mPrefab);
		}

		public void OnReuse(GameObject obj)
		{
			obj.SetActive(true);
		}

		public void OnRelease(GameObject obj)
		{
			obj.SetActive(false);
		}
	}
}
