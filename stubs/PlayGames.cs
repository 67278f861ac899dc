// Stand-in for the Google Play Games sign-in and leaderboard service: nothing is sent; it remembers
// that it was activated and which leaderboard was asked for.
namespace GooglePlayGames {

	public class PlayGamesPlatform {
		public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();
		public bool activated;
		public string leaderboardShown;

		public static void Activate() { Instance.activated = true; }
		public void ShowLeaderboardUI(string leaderboardId) { leaderboardShown = leaderboardId; }
	}
}
