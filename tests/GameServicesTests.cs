/*
 * Drives GBGameServices.Instance through GameCircleStandIn, GBTestGameServices through its own
 * made-up scores. The helpers attach a handler to an event, make the request and read what was
 * collected straight after, which works only because the answers arrive during the call.
 * GameCircleStandIn's fields are set directly to arrange the service's state, such as
 * availability, friends and other players' scores.
 */
using System.Collections.Generic;
using Xunit;

namespace Rentavel.Tests
{
	public class GameServicesTests : TestScene
	{
		/// <summary>
		/// Two outside players; neither is a friend unless a test adds one to
		/// GameCircleStandIn.friends.
		/// </summary>
		private static readonly AGSPlayer Rival = new AGSPlayer { playerId = "rival", alias = "Rival" };
		private static readonly AGSPlayer Stranger = new AGSPlayer { playerId = "stranger", alias = "Stranger" };

		private static GBGameServices Services { get { return GBGameServices.Instance; } }

		private List<GBGameServicesError> Authenticate()
		{
			var errors = new List<GBGameServicesError>();
			Services.AuthenticateFinished += e => errors.Add(e);
			Services.Authenticate(true, true);
			return errors;
		}

		/// <summary>
		/// Signs in and fills "board" with the local player's score and two others: 900 and 300.
		/// </summary>
		private void Board(long localScore)
		{
			Authenticate();
			Services.ReportScore("board", localScore);
			GameCircleStandIn.PostScore("board", Rival, 900);
			GameCircleStandIn.PostScore("board", Stranger, 300);
		}

		private static List<IGBLeaderboardResults> LoadScores(string id, uint start, uint end, bool friendsOnly, List<GBGameServicesError> errors = null)
		{
			var results = new List<IGBLeaderboardResults>();
			Services.LoadScoresFinished += (r, e) => {
				results.Add(r);
				if (errors != null) errors.Add(e);
			};
			Services.LoadScores(id, start, end, friendsOnly);
			return results;
		}

		[Fact]
		public void AuthenticateSignsInTheLocalPlayerUntilSignOut()
		{
			// A second call while the first runs starts nothing and answers nothing at once.
			System.Action again = () => Services.Authenticate(true, true);
			AGSClient.ServiceReadyEvent += again;
			var errors = Authenticate();
			AGSClient.ServiceReadyEvent -= again;
			// Exactly one null error: the nested call added no second answer.
			Assert.Equal(new GBGameServicesError[] { null }, errors);
			Assert.True(Services.IsAuthenticated);
			Assert.Equal("amzn-player-1", Services.LocalPlayer.ID);
			Assert.Equal("LocalHero", Services.LocalPlayer.Alias);
			Assert.True(Services.LocalPlayer.IsLocalPlayer);

			// SignOut raises the signed-in-state event with false, and the service drops its local
			// player in response.
			GameCircleStandIn.SignOut();
			Assert.Null(Services.LocalPlayer);
			Assert.False(Services.IsAuthenticated);
		}

		[Fact]
		public void AuthenticateFailsWhenTheServiceIsUnavailable()
		{
			GameCircleStandIn.available = false;
			var errors = Authenticate();
			Assert.Single(errors);
			Assert.Equal("Amazon", errors[0].Domain);
			Assert.Equal(GBGameServicesError.NOT_AUTHENTICATED, errors[0].Code);
			Assert.False(Services.IsAuthenticated);
		}

		[Fact]
		public void UiCallsSignInFirstThenOpenTheOverlays()
		{
			// The leaderboard UI signs the player in first, then opens the overlay.
			var log = LogOf(() => Services.ShowLeaderboardUI("board"));
			Assert.True(Services.IsAuthenticated);
			Assert.Contains("GameCircle: leaderboards overlay shown", log);
			log = LogOf(() => {
				Services.ShowAchievementsUI();
				Services.ShowGameServicesUI();
				Services.ShowBanner("Hi", "there");
			});
			Assert.Contains("GameCircle: achievements overlay shown", log);
			Assert.Contains("GameCircle: overlay shown", log);
			Assert.Contains("Show banner not supported for GameCircle.", log);
		}

		[Fact]
		public void UiShowsTheSignInPageWhenSignInFails()
		{
			GameCircleStandIn.available = false;
			var log = LogOf(() => Services.ShowAchievementsUI());
			Assert.Contains("GameCircle: sign-in page shown", log);
			Assert.DoesNotContain("achievements overlay", log);
			// Sign-in fails, so only the sign-in page and the not-authenticated error appear.
			Assert.Contains("[NOT AUTHENTICATED]", log);
		}

		[Fact]
		public void ReportsFailBeforeSignInAndReachTheServiceAfter()
		{
			var scoreErrors = new List<GBGameServicesError>();
			var achievementErrors = new List<GBGameServicesError>();
			Services.ReportScoreFinished += e => scoreErrors.Add(e);
			Services.ReportAchievementFinished += e => achievementErrors.Add(e);

			// Both reports come before any sign-in.
			Services.ReportScore("board", 10);
			Services.ReportAchievement("first", 1, 50);
			Assert.Equal(GBGameServicesError.NOT_AUTHENTICATED, scoreErrors[0].Code);
			Assert.Equal(GBGameServicesError.NOT_AUTHENTICATED, achievementErrors[0].Code);

			Authenticate();
			Services.ReportScore("board", 1200);
			Services.ReportAchievement("first", 1, 50);
			Assert.Null(scoreErrors[1]);
			Assert.Null(achievementErrors[1]);
			// Index 0 is the local player's entry, the only one on "board".
			Assert.Equal(1200, GameCircleStandIn.scores["board"][0].scoreValue);
			Assert.Equal(50, GameCircleStandIn.achievements["first"]);
		}

		[Fact]
		public void LoadScoresGivesTheResultsBestFirst()
		{
			// Board(500) gives Rival 900, local 500 and Stranger 300, so Rival is row 0, the local
			// player is rank 2 and Stranger is rank 3.
			Board(500);

			var results = LoadScores("board", 1, 10, false)[0];
			Assert.Equal("board", results.Title);
			Assert.Equal(3, results.Count);
			Assert.Equal("rival", results.ScoreForIndex(0).Player.ID);
			Assert.Equal(3, results.ScoreForIndex(2).Rank);
			Assert.Equal(500, results.LocalPlayerScore.Value);
			Assert.Equal(2, results.LocalPlayerScore.Rank);
			Assert.True(results.LocalPlayerScore.Player.IsLocalPlayer);
		}

		[Fact]
		public void LoadScoresAsksForTheLocalScoreOutsideTheRows()
		{
			// Board(100) ranks Rival 900, Stranger 300 and local 100; rows 1 to 2 leave the local
			// player out, yet LocalPlayerScore still reports rank 3.
			Board(100);

			var results = LoadScores("board", 1, 2, false)[0];
			Assert.Equal(2, results.Count);
			Assert.Equal(3, results.LocalPlayerScore.Rank);
			Assert.Equal(100, results.LocalPlayerScore.Value);
		}

		[Fact]
		public void FriendsOnlyLoadsTakeTheFriendsScores()
		{
			// With Rival as a friend, the friends scope keeps Rival 900 and local 100 and drops
			// Stranger, so there are two rows and the local player is rank 2.
			GameCircleStandIn.friends.Add(Rival);
			Board(100);

			var results = LoadScores("board", 1, 10, true)[0];
			Assert.Equal(2, results.Count);
			Assert.True(results.ScoreForIndex(0).Player.IsFriend);
			Assert.Equal(2, results.LocalPlayerScore.Rank);

			// The local player has no score on "strangers" and the friends scope drops Stranger,
			// yet the display list starts with the local player.
			GameCircleStandIn.PostScore("strangers", Stranger, 300);
			var alone = LoadScores("strangers", 1, 10, true)[0].GetDisplayScores();
			Assert.True(alone[0].Player.IsLocalPlayer);
		}

		[Fact]
		public void LoadScoresOfAnUnknownLeaderboardRaisesAnError()
		{
			Authenticate();
			var errors = new List<GBGameServicesError>();
			var results = LoadScores("missing", 1, 10, false, errors);
			Assert.Null(results[0]);
			Assert.Equal(GBGameServicesError.LOAD_LEADERBOARD_SCORES_ERROR, errors[0].Code);
		}

		[Fact]
		public void TestServicesSignInAtOnceAndMakeScores()
		{
			// With three made scores the local player is the last row, the very object
			// LocalPlayerScore returns, and the top value is 2000.
			var services = new GBTestGameServices("Test", 3);
			var errors = new List<GBGameServicesError>();
			services.AuthenticateFinished += e => errors.Add(e);
			services.Authenticate(true, false);
			Assert.True(services.IsAuthenticated);
			Assert.Equal(new GBGameServicesError[] { null }, errors);

			IGBLeaderboardResults results = null;
			services.LoadScoresFinished += (r, e) => results = r;
			services.LoadScores("board", 1, 10, false);
			Assert.Equal(3, results.Count);
			Assert.Equal(2000, results.ScoreForIndex(0).Value);
			Assert.Same(results.ScoreForIndex(2), results.LocalPlayerScore);
			Assert.Same(services.LocalPlayer, results.GetDisplayScores()[2].Player);

			// With false added, the top value is 3000 and the local player sits outside the three
			// rows, at rank 11.
			services = new GBTestGameServices("Test", 3, false);
			services.LoadScoresFinished += (r, e) => results = r;
			services.LoadScores("board", 1, 10, false);
			Assert.Equal(3, results.Count);
			Assert.Equal(3000, results.ScoreForIndex(0).Value);
			Assert.Equal(11, results.LocalPlayerScore.Rank);

			GBGameServicesError error = null;
			// This constructor answers LoadScores with an error.
			services = new GBTestGameServices("Test", false);
			services.LoadScoresFinished += (r, e) => error = e;
			services.LoadScores("board", 1, 10, false);
			Assert.NotNull(error);
		}
	}
}
