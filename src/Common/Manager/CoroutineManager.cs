using UnityEngine;

namespace Common.Manager
{
	// Runs coroutines for classes that are not MonoBehaviours.
	public class CoroutineManager : MonoBehaviour
	{
		private static CoroutineManager mInstance;
		public static CoroutineManager Instance
		{
			get
			{
				if(mInstance == null)
				{
					mInstance = new GameObject("CoroutineManager").AddComponent<CoroutineManager>();
				}
				return mInstance;
			}
		}
	}
}
