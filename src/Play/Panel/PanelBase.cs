using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Play.Panel
{
	/// <summary>
	/// UI built in code: a panel shows by creating its GameObjects and closes by destroying them.
	/// </summary>
	public class PanelBase
	{
		private List<GameObject> mGameObjects = new List<GameObject>();

		public void AddButton(string name, UnityAction listener)
		{
			Add(name).AddComponent<Button>().onClick.AddListener(listener);
		}

		public void AddText(string name, string text)
		{
			Add(name).AddComponent<Text>().text = text;
		}

		private GameObject Add(string name)
		{
			GameObject gameObject = new GameObject(name);
			mGameObjects.Add(gameObject);
			return gameObject;
		}

		public void Close()
		{
			foreach(GameObject gameObject in mGameObjects)
			{
				Object.Destroy(gameObject);
			}
			mGameObjects.Clear();
		}
	}
}
