/*
 * Declares the requests of a game service and the delegates of its answer events. The requests
 * return nothing: every outcome comes through the matching event, with an error that is null on
 * success, as the tests check. LoadScoresFinished also carries the results, which the tests show
 * are null for an unknown leaderboard.
 */
using System.Collections.Generic;

namespace Rentavel
{
	public delegate void GBGameServicesCallback(GBGameServicesError error);
	public delegate void GBGameServicesLeaderboardCallback(IGBLeaderboardResults results, GBGameServicesError error);

	/// <summary>
	/// Sign-in, leaderboards and achievements of a game service; each request ends in its event.
	/// </summary>
	public interface IGBGameServices
	{
		event GBGameServicesCallback AuthenticateFinished;
		event GBGameServicesCallback ReportScoreFinished;
		event GBGameServicesCallback ReportAchievementFinished;
		event GBGameServicesLeaderboardCallback LoadScoresFinished;

		string Name { get; }
		bool IsAuthenticated { get; }
		IGBPlayer LocalPlayer { get; }
		bool Verbose { get; set; }

		void Authenticate(bool usesLeaderboards, bool usesAchievements);
		void ShowGameServicesUI();
		void ShowLeaderboardUI(string leaderboardID);
		void ShowAchievementsUI();
		void ShowSignInUI();
		void ReportScore(string leaderboardID, long score);
		void ReportAchievement(string achievementID, int stepsCompleted, double percentComplete);
		void ShowBanner(string title, string message);
		/// <summary>
		/// Ranks start at 1 and both ends count: the tests ask for 1 to 2 and get two rows.
		/// </summary>
		void LoadScores(string leaderboardID, uint startRank, uint endRank, bool friendsOnly);
	}
}
