using System;
using System.Collections.Generic;

namespace Rentavel
{
	/**
	 * GBTestGameServices is a test implementation of GBGameServices interface that always authenticates the user and can send back test data on Achievment and Leaderboard calls.
	 */
	public class GBTestGameServices : GBGameServicesBase
	{
		/// <summary>
		/// With enable false every LoadScores call fails with an error; the score limits keep their
		/// field defaults of 1000 results and the local player included.
		/// </summary>
		public GBTestGameServices(string name, bool enable = true) : base(name)
		{
			debug_LoadScoreError = !enable;
		}
		
		/// <summary>
		/// This overload always leaves LoadScores enabled and caps the number of generated rows at
		/// maxScoresToReturn.
		/// </summary>
		public GBTestGameServices(string name, uint maxScoresToReturn, bool includeLocalPlayer = true) : base(name)
		{
			debug_MaxScoresReturned = maxScoresToReturn;
			debug_IncludeLocalUserInResults = includeLocalPlayer;
		}
		
		private bool debug_LoadScoreError;
		private bool _isAuthenticated;

		private bool debug_IncludeLocalUserInResults = true;
		private uint debug_MaxScoresReturned = 1000;

		private string debug_PhotoUrl = "http://test-images.example/TestUserImage_large.png";
		private string debug_TesterNameBase = "TestPlayer";
		private int debug_TesterScoreBase = 1000;


		public override bool IsAuthenticated { get { return _isAuthenticated; } }

		/* (non-Javadoc)
		 * @see Rentavel.IGBGameServices#Authenticate()
		 */
		public override void Authenticate(bool usesLeaderboards, bool usesAchievements)
		{
			_isAuthenticated = true;
			
			// Authenticate must run before LoadScores, since the results carry this local player.
			_localPlayer = new GBDevicePlayer("Me", false, false);
			
			// Completes synchronously, so AuthenticateFinished handlers run before Authenticate
			// returns.
			OnAuthenticateFinished(null);
		}
		
		/* (non-Javadoc)
		 * @see Rentavel.IGBGameServices#ShowGameServicesUI()
		 */
		public override void ShowGameServicesUI()
		{
			
		}
		
		/* (non-Javadoc)
		 * @see Rentavel.IGBGameServices#ShowLeaderboardUI(java.lang.String)
		 */
		public override void ShowLeaderboardUI(string leaderboardID)
		{
			
		}
		
		/* (non-Javadoc)
		 * @see Rentavel.IGBGameServices#ShowSignInUI()
		 */
		public override void ShowSignInUI()
		{
			
		}
		
		/* (non-Javadoc)
		 * @see Rentavel.IGBGameServices#ShowAchievementsUI()
		 */
		public override void ShowAchievementsUI()
		{
			
		}
		
		/* (non-Javadoc)
		 * @see Rentavel.IGBGameServices#ReportScore(java.lang.String, int)
		 */
		public override void ReportScore(string leaderboardID, long score)
		{
			OnReportScoreFinished(null);
		}
		
		/* (non-Javadoc)
		 * @see Rentavel.IGBGameServices#ReportAchievement(java.lang.String, int, double)
		 */
		public override void ReportAchievement(string achievementID, int stepsCompleted, double percentComplete)
		{
			OnReportAchievementFinished(null);
		}
		
		/* (non-Javadoc)
		 * @see Rentavel.IGBGameServices#ShowBanner(java.lang.String, java.lang.String)
		 */
		public override void ShowBanner(string title, string message)
		{
			Log("Show banner not supported for " + Name + ".");
		}
		
		/* (non-Javadoc)
		 * @see Rentavel.IGBGameServices#LoadScores(java.lang.String, int, int, boolean)
		 */
		public override void LoadScores (string leaderboardID, uint startRank, uint endRank, bool friendsOnly)
		{
			// Names are wrapped in directional marks and curly quotes only for the global board;
			// friends-only results keep plain names.
			string playerNameBase = friendsOnly ? debug_TesterNameBase : WrapInAppleLeaderboardQuotes(debug_TesterNameBase);
			
			if(debug_LoadScoreError)
			{
				OnLoadScoresFinished(null, new GBGameServicesError("LoadScores not enabled for Test Services."));
				return;
			}
			
			const int localPlayerScore = 7;

			List<IGBLeaderboardScore> scores = new List<IGBLeaderboardScore>();

			// The range is inclusive, so ranks 1..10 give a maxCount of 10; endRank below
			// startRank wraps around as uint to a very large value.
			uint maxCount = endRank - startRank + 1;
			// Count is the smaller of the cap and the range, e.g. a cap of 1000 and ranks 1..10
			// give 10 rows.
			uint count = debug_MaxScoresReturned < maxCount ? debug_MaxScoresReturned : maxCount;
						
			if(!debug_IncludeLocalUserInResults)
			{
				for(int i = 0; i < count; ++i)
				{
					GBTestPlayer player = new GBTestPlayer(playerNameBase + (i+1), debug_PhotoUrl, friendsOnly);
					// Scores fall as rank rises: with count 3 the rows get 3000, 2000 and 1000 at
					// startRank, startRank+1 and startRank+2.
					GBDeviceScore score = new GBDeviceScore(debug_TesterScoreBase * (count - i), (int)startRank + i, player);
					scores.Add(score);
				}

				// Here the local player is placed one rank past the returned range, with a fixed
				// score of 7.
				GBDeviceScore localScore = new GBDeviceScore(localPlayerScore, (int)(endRank + 1), LocalPlayer);
				OnLoadScoresFinished(new GBDeviceLeaderboardResults(leaderboardID, scores, localScore, (int)maxCount), null);
			}
			else
			{
				GBDeviceScore localScore = new GBDeviceScore(localPlayerScore, (int)startRank, LocalPlayer);

				for(int i = 0; i < count; ++i)
				{
					// The local player takes the first row at startRank, so only count-1 test
					// players follow and the largest test score is 1000*(count-1).
					if(i == 0)
					{
						scores.Add(localScore);
					}
					else
					{
						GBTestPlayer player = new GBTestPlayer(playerNameBase + (i+1), debug_PhotoUrl, friendsOnly);
						GBDeviceScore score = new GBDeviceScore(debug_TesterScoreBase * (count - i), (int)startRank + i, player);
						scores.Add(score);
					}
				}

				OnLoadScoresFinished(new GBDeviceLeaderboardResults(leaderboardID, scores, localScore, (int)maxCount), null);
			}
		}
		
		/// <summary>
		/// Surround name with control characters and custom quotes for use in ApplePlayer LiveArea Leaderboards.
		/// </summary>
		/// <returns>The name wrapped in apple control characters and quotes.</returns>
		/// <param name="name">String of the name we want to wrap for apple.</param>
		/// <description>(Example: wrapInAppleLeaderboardQuotes("Some Player") -> “Some Player”)</description>
		public static string WrapInAppleLeaderboardQuotes(string name)
		{
			// Opens with a left-to-right mark and a left curly quote, and closes with a
			// pop-directional-formatting mark and a right curly quote.
			return "\u200E\u201C" + name + "\u202C\u201D";
		}
	}
}
