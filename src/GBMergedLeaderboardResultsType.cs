/*
 * Two options, FAVOR_NONE and FAVOR_BASE_SET, for merged leaderboard results.
 */
namespace Rentavel
{
	public enum GBMergedLeaderboardResultsType
	{
		FAVOR_NONE,
		FAVOR_BASE_SET
	}
}
