using UnityEngine;

namespace Audio
{
	public class AudioManager
	{
		private static AudioManager mInstance;
		public static AudioManager Instance
		{
			get
			{
				if(mInstance == null)
				{
					mInstance = new AudioManager();
				}
				return mInstance;
			}
		}

		private GameObject mGameObject;
		private AudioSource mSource;

		private AudioManager()
		{
			mGameObject = new GameObject("AudioManager");
			mSource = mGameObject.AddComponent<AudioSource>();
		}

		// A sound plays once from a shared source; a looping one gets a source of its own.
		public void PlaySound(string path, bool loop = false)
		{
			AudioClip clip = Resources.Load<AudioClip>(path);
			if(!loop)
			{
				mSource.PlayOneShot(clip);
				return;
			}
			AudioSource source = mGameObject.AddComponent<AudioSource>();
			source.clip = clip;
			source.loop = true;
			source.Play();
		}
	}
}
