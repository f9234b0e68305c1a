namespace Rentavel
{
	/// <summary>
	/// A page of a leaderboard, with the local player's score.
	/// </summary>
	public interface IGBLeaderboardResults
	{
		string Title { get; }
		int Count { get; }
		int RequestedCount { get; }
		IGBLeaderboardScore ScoreForIndex(int i);
		IGBLeaderboardScore LocalPlayerScore { get; }
	}
}
