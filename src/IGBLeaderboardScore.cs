/*
 * A leaderboard row: player, value, formatted value, and a rank that can be set.
 */
namespace Rentavel
{
	public interface IGBLeaderboardScore
	{
		IGBPlayer Player { get; }
		long Value { get; }
		string FormattedValue { get; }
		int Rank { get; set; }
	}
}
