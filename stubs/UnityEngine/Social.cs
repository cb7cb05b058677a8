// Stand-in for the Unity engine: Social API, local user and Game Center.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		public static readonly Dictionary<string, long> reportedScores = new Dictionary<string, long>();
		public static readonly Dictionary<string, double> reportedProgress = new Dictionary<string, double>();

		public static LocalUser localUser { get; } = new LocalUser();

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			reportedProgress[achievementID] = progress;
			callback?.Invoke(true);
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			reportedScores[board] = score;
			callback?.Invoke(true);
		}

		public static void ShowAchievementsUI()
		{
			foreach (KeyValuePair<string, double> p in reportedProgress)
			{
				Console.WriteLine("[achievement] " + p.Key + ": " + p.Value.ToString(CultureInfo.InvariantCulture));
			}
		}

		public static void ShowLeaderboardUI()
		{
			foreach (string id in reportedScores.Keys)
			{
				ShowLeaderboard(id);
			}
		}

		internal static void ShowLeaderboard(string id) =>
			Console.WriteLine("[leaderboard] " + id + ": " + (reportedScores.TryGetValue(id, out long score) ? score.ToString(CultureInfo.InvariantCulture) : "no score"));
	}
}

namespace UnityEngine.SocialPlatforms
{
	public class LocalUser
	{
		internal LocalUser()
		{
		}

		public bool authenticated { get; private set; }

		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			callback?.Invoke(true);
		}
	}

	public enum TimeScope
	{
		Today,
		Week,
		AllTime,
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public static class GameCenterPlatform
	{
		/// <summary>
		/// The time scope is ignored and the board's last reported score is printed, whereas Game
		/// Center shows the board for that scope.
		/// </summary>
		public static void ShowLeaderboardUI(string leaderboardID, TimeScope timeScope) => Social.ShowLeaderboard(leaderboardID);
	}
}
