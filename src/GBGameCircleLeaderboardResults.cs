using System.Collections.Generic;
using System;

namespace Rentavel
{
	/// <summary>
	/// Wrapper for Amazon Game Circle Leaderboard results.
	/// </summary>
	public class GBGameCircleLeaderboardResults : IGBLeaderboardResults
	{
		private int _requestedCount;
		private IGBLeaderboardScore _localPlayerScore;
		
		private AGSLeaderboard _leaderboard;
		private List<GBGameCircleScore> _scores;

		/// <summary>
		/// Initializes a new instance of the <see cref="Rentavel.GBGameCircleLeaderboardResults"/> class. If the local player is not among the given scores, the local player's score is requested before the callback is invoked.
		/// </summary>
		/// <param name="lb">Leaderboard.</param>
		/// <param name="scores">Scores.</param>
		/// <param name="requestedCount">Requested count.</param>
		/// <param name="localPlayer">Local player.</param>
		/// <param name="scope">Scope.</param>
		/// <param name="callback">Callback.</param>
		public GBGameCircleLeaderboardResults(AGSLeaderboard lb, List<AGSScore> scores, int requestedCount, GBGameCirclePlayer localPlayer, LeaderboardScope scope, Action<IGBLeaderboardResults, GBGameServicesError> callback)
		{
            _leaderboard = lb;
			_scores = new List<GBGameCircleScore>();

            _requestedCount = requestedCount;
            // At most requestedCount rows are kept, e.g. 25 scores with a request for 10 keep the
            // first 10.
            int requestCount = scores.Count > _requestedCount ? _requestedCount : scores.Count;
			for(int i = 0; i < requestCount; ++i)
			{
                AGSPlayer player = scores[i].player;
                
                // Outside the friends scope, friendship comes from the local player's
                // friendsCache, which is empty until LoadFriends succeeds.
                bool isFriend = (scope == LeaderboardScope.FriendsAllTime) ? true : localPlayer.IsMyFriend (player);
				bool isLocal = localPlayer.MatchesAGSPlayer(player);

				GBGameCircleScore gbscore = new GBGameCircleScore(scores[i], new GBGameCirclePlayer(player, isFriend, isLocal));
				
				if(isLocal)
				{
					_localPlayerScore = gbscore;
				}
				
				_scores.Add(gbscore);
            }

			if(_localPlayerScore == null)
			{
				Action<AGSRequestScoreResponse> agsCallback = null;
				// The handler removes itself at the start of the callback; since it listens on a
				// static event, a concurrent request's response could reach it too.
				agsCallback = delegate (AGSRequestScoreResponse response) {
					AGSLeaderboardsClient.RequestLocalPlayerScoreCompleted -= agsCallback;
					
					if (response.IsError())
					{
						callback(null, new GBGameServicesError("Could not get local player score: " + response.error, GBGameServicesError.LOAD_LEADERBOARD_SCORES_ERROR, "Amazon"));
						return;
					}
					
					this._localPlayerScore = new GBGameCircleScore(response, localPlayer);
					// On success the callback gets this object, and may run after the constructor
					// has returned.
					callback(this, null);
				};

				AGSLeaderboardsClient.RequestLocalPlayerScoreCompleted += agsCallback;
                AGSLeaderboardsClient.RequestLocalPlayerScore(lb.id, scope);
			}
			else
			{
				// Here the callback runs before the constructor returns.
				callback(this, null);
			}
		}

		public string Title { get { return _leaderboard.displayText; } }
		public int Count { get { return _scores.Count; } }
		public int RequestedCount { get { return _requestedCount; } }
		
		public IGBLeaderboardScore ScoreForIndex(int i)
		{
			return _scores[i];
		}
		
		public IGBLeaderboardScore LocalPlayerScore
		{
			get { return _localPlayerScore; }
		}
	}
}
