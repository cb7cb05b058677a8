// Stand-in for the Google Play Games plugin.
namespace GooglePlayGames;

public class PlayGamesPlatform
{
	PlayGamesPlatform()
	{
	}

	public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

	public static PlayGamesPlatform Activate() => Instance;

	public void ShowLeaderboardUI(string leaderboardId) => UnityEngine.Social.ShowLeaderboard(leaderboardId);
}
