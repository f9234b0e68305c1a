// Stand-in for Amazon GameCircle (sign-in, leaderboards, achievements): an in-memory service that
// answers every request at once. GameCircleStandIn holds its state: the player who signs in, friends,
// scores by leaderboard and achievement progress, and plays the user's sign-out.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public enum LeaderboardScope { GlobalAllTime, FriendsAllTime }

/// <summary>
/// Forwards the plug-in's answers in a game; here they come at once, so it has nothing to do.
/// </summary>
public class GameCircleManager : MonoBehaviour
{
}

public class AGSPlayer
{
	public string playerId;
	public string alias;
	public string avatarUrl;
}

public class AGSLeaderboard
{
	public string id;
	public string displayText;
}

public class AGSScore
{
	public AGSPlayer player;
	public int rank;
	public long scoreValue;
	public string scoreString;
}

public class AGSRequestResponse
{
	public string error;

	public bool IsError()
	{
		return !string.IsNullOrEmpty(error);
	}
}

public class AGSRequestPlayerResponse : AGSRequestResponse { public AGSPlayer player; }
public class AGSSubmitScoreResponse : AGSRequestResponse { }
public class AGSUpdateAchievementResponse : AGSRequestResponse { }
public class AGSRequestScoresResponse : AGSRequestResponse { public AGSLeaderboard leaderboard; public List<AGSScore> scores; }
public class AGSRequestScoreResponse : AGSRequestResponse { public int rank; public long score; }
public class AGSRequestFriendIdsResponse : AGSRequestResponse { public List<string> friendIds; }
public class AGSRequestBatchFriendsResponse : AGSRequestResponse { public List<AGSPlayer> friends; }

public static class AGSClient
{
	public static event Action ServiceReadyEvent;
	public static event Action<string> ServiceNotReadyEvent;

	internal static bool ready;

	public static bool IsServiceReady()
	{
		return ready;
	}

	/// <summary>
	/// Signs the player in when the service is available.
	/// </summary>
	public static void Init(bool supportsLeaderboards, bool supportsAchievements, bool supportsWhispersync)
	{
		// The three support flags are ignored here; in GameCircle they choose which features the
		// service starts.
		ready = GameCircleStandIn.available;
		GameCircleStandIn.signedIn = ready;
		if (ready) {
			if (ServiceReadyEvent != null) ServiceReadyEvent();
		} else if (ServiceNotReadyEvent != null) {
			ServiceNotReadyEvent("GameCircle service is not available");
		}
	}

	/// <summary>
	/// These two only write a log line, which the tests look for; GameCircle opens its overlay or
	/// its sign-in page.
	/// </summary>
	public static void ShowGameCircleOverlay() { Debug.Log("GameCircle: overlay shown"); }
	public static void ShowSignInPage() { Debug.Log("GameCircle: sign-in page shown"); }
}

public static class AGSPlayerClient
{
	public static event Action<AGSRequestPlayerResponse> RequestLocalPlayerCompleted;
	public static event Action<bool> OnSignedInStateChangedEvent;
	public static event Action<AGSRequestFriendIdsResponse> RequestFriendIdsCompleted;
	public static event Action<AGSRequestBatchFriendsResponse> RequestBatchFriendsCompleted;

	public static void RequestLocalPlayer(int userData)
	{
		var response = new AGSRequestPlayerResponse();
		if (GameCircleStandIn.signedIn) response.player = GameCircleStandIn.localPlayer;
		else response.error = "Not signed in";
		if (RequestLocalPlayerCompleted != null) RequestLocalPlayerCompleted(response);
	}

	public static void RequestFriendIds()
	{
		var response = new AGSRequestFriendIdsResponse { friendIds = new List<string>() };
		foreach (var f in GameCircleStandIn.friends) response.friendIds.Add(f.playerId);
		if (RequestFriendIdsCompleted != null) RequestFriendIdsCompleted(response);
	}

	public static void RequestBatchFriends(List<string> friendIds)
	{
		var response = new AGSRequestBatchFriendsResponse { friends = new List<AGSPlayer>() };
		foreach (var f in GameCircleStandIn.friends) {
			if (friendIds.Contains(f.playerId)) response.friends.Add(f);
		}
		if (RequestBatchFriendsCompleted != null) RequestBatchFriendsCompleted(response);
	}

	internal static void SignedInStateChanged(bool isSignedIn)
	{
		if (OnSignedInStateChangedEvent != null) OnSignedInStateChangedEvent(isSignedIn);
	}
}

public static class AGSLeaderboardsClient
{
	public static event Action<AGSSubmitScoreResponse> SubmitScoreCompleted;
	public static event Action<AGSRequestScoresResponse> RequestScoresCompleted;
	public static event Action<AGSRequestScoreResponse> RequestLocalPlayerScoreCompleted;

	public static void SubmitScore(string leaderboardId, long score, int userData)
	{
		var response = new AGSSubmitScoreResponse();
		if (GameCircleStandIn.signedIn) GameCircleStandIn.PostScore(leaderboardId, GameCircleStandIn.localPlayer, score);
		else response.error = "Not signed in";
		if (SubmitScoreCompleted != null) SubmitScoreCompleted(response);
	}

	/// <summary>
	/// The stored scores, best first, ranked from 1; the friends scope holds the friends and the player.
	/// </summary>
	public static void RequestScores(string leaderboardId, LeaderboardScope scope, int userData)
	{
		var response = new AGSRequestScoresResponse();
		response.scores = GameCircleStandIn.Ranked(leaderboardId, scope);
		if (response.scores == null) response.error = "Unknown leaderboard " + leaderboardId;
		else response.leaderboard = new AGSLeaderboard { id = leaderboardId, displayText = leaderboardId };
		if (RequestScoresCompleted != null) RequestScoresCompleted(response);
	}

	/// <summary>
	/// Rank 0 and score 0 when the player has no score on the leaderboard.
	/// </summary>
	public static void RequestLocalPlayerScore(string leaderboardId, LeaderboardScope scope)
	{
		var response = new AGSRequestScoreResponse();
		var ranked = GameCircleStandIn.Ranked(leaderboardId, scope);
		if (ranked == null) response.error = "Unknown leaderboard " + leaderboardId;
		else foreach (var s in ranked) {
			if (s.player.playerId == GameCircleStandIn.localPlayer.playerId) {
				response.rank = s.rank;
				response.score = s.scoreValue;
			}
		}
		if (RequestLocalPlayerScoreCompleted != null) RequestLocalPlayerScoreCompleted(response);
	}

	/// <summary>
	/// Only logs here; GameCircle shows its leaderboards overlay.
	/// </summary>
	public static void ShowLeaderboardsOverlay() { Debug.Log("GameCircle: leaderboards overlay shown"); }
}

public static class AGSAchievementsClient
{
	public static event Action<AGSUpdateAchievementResponse> UpdateAchievementCompleted;

	public static void UpdateAchievementProgress(string achievementId, float progress, int userData)
	{
		var response = new AGSUpdateAchievementResponse();
		if (GameCircleStandIn.signedIn) GameCircleStandIn.achievements[achievementId] = progress;
		else response.error = "Not signed in";
		if (UpdateAchievementCompleted != null) UpdateAchievementCompleted(response);
	}

	/// <summary>
	/// Only logs here; GameCircle shows its achievements overlay.
	/// </summary>
	public static void ShowAchievementsOverlay() { Debug.Log("GameCircle: achievements overlay shown"); }
}

/// <summary>
/// The service's state, set and read by the tests and the example.
/// </summary>
public static class GameCircleStandIn
{
	public static bool available;
	public static AGSPlayer localPlayer;
	public static List<AGSPlayer> friends;
	public static Dictionary<string, float> achievements;
	/// <summary>
	/// Each leaderboard's best score of each player, unranked.
	/// </summary>
	public static Dictionary<string, List<AGSScore>> scores;
	internal static bool signedIn;

	static GameCircleStandIn()
	{
		Reset();
	}

	/// <summary>
	/// Keeps the player's best score; the leaderboard exists from its first score on.
	/// </summary>
	public static void PostScore(string leaderboardId, AGSPlayer player, long score)
	{
		List<AGSScore> board;
		if (!scores.TryGetValue(leaderboardId, out board)) scores[leaderboardId] = board = new List<AGSScore>();
		var entry = board.Find(s => s.player.playerId == player.playerId);
		if (entry == null) board.Add(new AGSScore { player = player, scoreValue = score });
		else if (score > entry.scoreValue) entry.scoreValue = score;
	}

	internal static List<AGSScore> Ranked(string leaderboardId, LeaderboardScope scope)
	{
		List<AGSScore> board;
		if (!scores.TryGetValue(leaderboardId, out board)) return null;
		var ranked = new List<AGSScore>();
		foreach (var s in board) {
			if (scope == LeaderboardScope.GlobalAllTime || s.player.playerId == localPlayer.playerId || friends.Exists(f => f.playerId == s.player.playerId)) {
				ranked.Add(new AGSScore { player = s.player, scoreValue = s.scoreValue, scoreString = s.scoreValue.ToString() });
			}
		}
		ranked.Sort((a, b) => b.scoreValue.CompareTo(a.scoreValue));
		for (int i = 0; i < ranked.Count; ++i) ranked[i].rank = i + 1;
		return ranked;
	}

	/// <summary>
	/// The user signs out.
	/// </summary>
	public static void SignOut()
	{
		signedIn = false;
		AGSPlayerClient.SignedInStateChanged(false);
	}

	/// <summary>
	/// Available, nobody signed in, no friends, scores or progress, and no handlers left on the events.
	/// </summary>
	public static void Reset()
	{
		available = true;
		localPlayer = new AGSPlayer { playerId = "amzn-player-1", alias = "LocalHero" };
		friends = new List<AGSPlayer>();
		achievements = new Dictionary<string, float>();
		scores = new Dictionary<string, List<AGSScore>>();
		signedIn = false;
		AGSClient.ready = false;
		foreach (var t in new[] { typeof(AGSClient), typeof(AGSPlayerClient), typeof(AGSLeaderboardsClient), typeof(AGSAchievementsClient) }) {
			foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.NonPublic)) {
				if (typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
			}
		}
	}
}
