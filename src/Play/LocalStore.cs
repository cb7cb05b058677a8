/*
 * Best level kept in PlayerPrefs and saved on each set; it reads 0 before any set.
 */
using UnityEngine;

namespace Play
{
	public static class LocalStore
	{
		public static int BestLevel
		{
			get { return PlayerPrefs.GetInt("BestLevel"); }
			set
			{
				PlayerPrefs.SetInt("BestLevel", value);
				PlayerPrefs.Save();
			}
		}
	}
}
