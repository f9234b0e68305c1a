/*
 * Wraps a GameCircle score and its player as an IGBLeaderboardScore. The first constructor takes a
 * leaderboard entry, and the second turns a local-player score response into a new AGSScore.
 */
namespace Rentavel
{
	/// <summary>
	/// Wraps the given score data (AGSScore) in an IGBLeaderboardScore for consumption.
	/// </summary>
	public class GBGameCircleScore : IGBLeaderboardScore
	{
		private AGSScore _score;
		private IGBPlayer _player;
		
		public GBGameCircleScore(AGSScore score, IGBPlayer player)
		{
			_score = score;
			_player = player;
			Rank = _score.rank;
		}

		public GBGameCircleScore(AGSRequestScoreResponse response, GBGameCirclePlayer player)
		{
			_player = player;
			_score = new AGSScore();
			
			_score.player = player.Peer;
			_score.rank = response.rank;
			_score.scoreValue = response.score;
			_score.scoreString = GBLeaderboardScore.FormatIntegerScore(response.score);
			// Rank is copied into its own settable property, so setting Rank later leaves the
			// wrapped score's rank unchanged.
			Rank = _score.rank;
		}
		
		public IGBPlayer Player { get { return _player; } }
		public long Value { get { return _score.scoreValue; } }		
		public string FormattedValue { get { return GBLeaderboardScore.FormatIntegerScore(Value); } }
		public int Rank { get; set; }
		
		public override string ToString ()
		{
			return string.Empty + Rank + ") " + _player.ToString() + "=" + FormattedValue;
		}
		
	}
}
