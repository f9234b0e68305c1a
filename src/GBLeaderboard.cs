using System.Globalization;
using System.Collections.Generic;

namespace Rentavel
{
	public static class IGBLeaderboardResultsExtension
	{
		/// <summary>
		/// Linear scan over the loaded scores for the one flagged as the local player.
		/// </summary>
		public static bool LocalUserIsInSearchRange(this IGBLeaderboardResults value) {
			for (int i = 0; i < value.Count; i++) {
				if (value.ScoreForIndex (i).Player.IsLocalPlayer)
					return true;
			}
			return false;
		}
		
		/// <summary>
		/// maxCount of zero or less means all results, with at least 1; the local player's score
		/// may replace or push out the last entry.
		/// </summary>
		public static List<IGBLeaderboardScore> GetDisplayScores(this IGBLeaderboardResults value, int maxCount = 0, bool forceIncludeLocalUser = true)
		{
			if(maxCount <= 0)
				maxCount = value.Count;
			if(maxCount == 0)
				maxCount = 1;

			var ret = new List<IGBLeaderboardScore>();
			//Cap the results at the maxCount or the available results, whichever is less
			for(int i = 0; i < maxCount && i < value.Count; i++)
				ret.Add (value.ScoreForIndex(i));

			//Insert the local player properly if asked to
			if(value.LocalUserIsInSearchRange() == false && forceIncludeLocalUser) {
				//Insert at front if needed
				if(ret.Count == 0 || value.LocalPlayerScore.Rank < ret[0].Rank) {
					ret.Insert(0, value.LocalPlayerScore);
					//if it didn't fit, pull it off the end
					if(ret.Count > maxCount)
						ret.RemoveAt(ret.Count - 1);
				}
				//Insert at end if fits
				else if(ret.Count == maxCount) {
					// Full list: the last entry gives way to the local player's score.
					ret[ret.Count - 1] = value.LocalPlayerScore;
				}
				//Insert at end if space available
				else {
					ret.Add(value.LocalPlayerScore);
				}
			}

			return ret;
		}
	}

	public static class GBLeaderboardScore
	{
		public static string FormatIntegerScore(long score)
		{
			// Thousands separators follow the device culture, e.g. 1234567 shows as "1,234,567" in
			// English.
			return score.ToString("N0", CultureInfo.CurrentCulture);
		}
	}
}
