/*
 * Tests player objects, their friend lists and photos, the device and merged leaderboard results,
 * and the player image cache inside a TestScene whose Frames call plays frames. Photos come from
 * file URLs written to the temp folder, or from one response of a local HttpListener. LoadPhoto
 * drives each load by sleeping and playing frames until the finished event fires. The tests reach
 * the image cache through its Instance property. Score and Values build and flatten leaderboard
 * rows so that results compare as plain arrays of values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

namespace Rentavel.Tests
{
	public class PlayerTests : TestScene
	{
		/// <summary>
		/// The head of a 4 by 3 PNG.
		/// </summary>
		private static readonly byte[] Png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 0, 4, 0, 0, 0, 3, 8, 6, 0, 0, 0 };

		/// <summary>
		/// Writes the bytes to a temp file named by their length and returns its URI, so arrays of
		/// equal length share one file: a 4-byte array lands in rentavel-photo-4.png.
		/// </summary>
		private static string FileUrl(byte[] bytes)
		{
			var path = Path.Combine(Path.GetTempPath(), "rentavel-photo-" + bytes.Length + ".png");
			File.WriteAllBytes(path, bytes);
			// AbsoluteUri turns the rooted path into a file URI string, which is passed wherever
			// the players take a photo URL.
			return new Uri(path).AbsoluteUri;
		}

		/// <summary>
		/// Loads the player's photo, playing frames until it finishes.
		/// </summary>
		private static List<GBGameServicesError> LoadPhoto(IGBPlayer player)
		{
			var errors = new List<GBGameServicesError>();
			// Every finished event is recorded, including a null error on success, so the count
			// shows whether the load ended and the list can be compared with { null }.
			player.LoadPlayerPhotoFinished += (p, e) => errors.Add(e);
			player.LoadPlayerPhoto();
			// Runs at most 500 rounds of a 10 ms sleep plus one frame, about five seconds, and
			// stops at the first event. The sleep lets real time pass for the request, and the
			// frame lets frame-driven code run. An empty list means the load never finished.
			for (int i = 0; i < 500 && errors.Count == 0; ++i) {
				Thread.Sleep(10);
				Frames(1);
			}
			return errors;
		}

		/// <summary>
		/// The player is built from "P" plus the value, so Score(70, 0) has a player built from
		/// "P70"; local marks the local player.
		/// </summary>
		private static GBDeviceScore Score(long value, int rank, bool local = false)
		{
			return new GBDeviceScore(value, rank, new GBDevicePlayer("P" + value, local));
		}

		private static long[] Values(List<IGBLeaderboardScore> scores)
		{
			return scores.ConvertAll(s => s.Value).ToArray();
		}

		/// <summary>
		/// Reads through Count and ScoreForIndex, so the array shows the order the results keep.
		/// </summary>
		private static long[] Values(IGBLeaderboardResults results)
		{
			var values = new long[results.Count];
			for (int i = 0; i < values.Length; ++i) {
				values[i] = results.ScoreForIndex(i).Value;
			}
			return values;
		}

		[Fact]
		public void PlayersTakeIdsFromTheirOwnPrefixes()
		{
			var first = new GBDevicePlayer("A");
			var second = new GBDevicePlayer("B");
			// Device IDs are "Player" and a number: the number after those six characters, plus
			// one, is expected for the next player made. This holds only if no other device player
			// is created between the two constructors.
			Assert.Equal("Player" + (int.Parse(first.ID.Substring(6)) + 1), second.ID);
			var photo = new Texture2D(1, 1);
			var fake = new GBFakePlayer("Fake", photo);
			// Fake and test players use their own class name as the ID prefix instead.
			Assert.StartsWith("GBFakePlayer", fake.ID);
			Assert.Same(photo, fake.Photo);
			Assert.StartsWith("GBTestPlayer", new GBTestPlayer("Test").ID);
		}

		[Fact]
		public void TestPlayersHaveFourFriendsAndDevicePlayersNone()
		{
			List<IGBPlayer> friends = null;
			var player = new GBTestPlayer("Test");
			// LoadFriends on a test player finishes before it returns, so friends is set without
			// playing any frames.
			player.LoadFriendsFinished += (f, e) => friends = f;
			player.LoadFriends();
			Assert.Equal(4, friends.Count);
			Assert.True(friends[3].IsFriend);

			GBGameServicesError error = null;
			var device = new GBDevicePlayer("Device");
			device.LoadFriendsFinished += (f, e) => error = e;
			device.LoadFriends();
			// A device player returns no list, and the test expects an error with code 5.
			Assert.Equal(5, error.Code);
		}

		[Fact]
		public void TestPlayerPhotoLoadsFromAServerIntoTheCache()
		{
			// A TcpListener on port 0 gets a free loopback port. It is stopped at once so the
			// HttpListener can bind the same port.
			var port = new TcpListener(IPAddress.Loopback, 0);
			port.Start();
			var url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
			port.Stop();
			var server = new HttpListener();
			server.Prefixes.Add(url);
			server.Start();
			// Serves one request with the Png bytes, then closes the response.
			Task.Run(() => {
				var context = server.GetContext();
				context.Response.OutputStream.Write(Png, 0, Png.Length);
				context.Response.Close();
			});

			var player = new GBTestPlayer("Test", url + "photo.png");
			// One null error means the single load finished successfully.
			Assert.Equal(new GBGameServicesError[] { null }, LoadPhoto(player));
			// The server is stopped here, so the second load below can only succeed from the
			// cache.
			server.Stop();
			Assert.Equal(4, player.Photo.width);
			Assert.Equal(3, player.Photo.height);
			Assert.True(GBPlayerImageCache.Instance.ContainsImage(player));

			// The second load must raise its event before LoadPlayerPhoto returns, with no frames
			// played, because the image is already cached.
			var again = new List<GBGameServicesError>();
			player.LoadPlayerPhotoFinished += (p, e) => again.Add(e);
			player.LoadPlayerPhoto();
			Assert.Single(again);
		}

		[Fact]
		public void PhotoLoadFailsForAMissingFileOrBytesThatAreNoImage()
		{
			// A GUID file name gives a URL to a file that does not exist.
			var missing = new GBTestPlayer("Test", new Uri(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png")).AbsoluteUri);
			Assert.Equal(GBGameServicesError.COULD_NOT_LOAD_USER_IMAGE, LoadPhoto(missing)[0].Code);
			// Four bytes that are no image give a file that exists but cannot be decoded. The load
			// still ends with an error and leaves Photo null.
			var text = new GBTestPlayer("Test", FileUrl(new byte[] { 1, 2, 3, 4 }));
			Assert.Equal(GBGameServicesError.COULD_NOT_LOAD_USER_IMAGE, LoadPhoto(text)[0].Code);
			Assert.Null(text.Photo);
		}

		[Fact]
		public void PhotoLoadsAgainAfterItsImageWasDisposed()
		{
			var player = new GBTestPlayer("Test", FileUrl(Png));
			LoadPhoto(player);
			// Disposing the cached image also clears the player's Photo, so the next load must
			// read the file again.
			GBPlayerImageCache.Instance.DisposeImage(player);
			Assert.Null(player.Photo);
			Assert.Equal(new GBGameServicesError[] { null }, LoadPhoto(player));
			Assert.NotNull(player.Photo);
		}

		[Fact]
		public void LocalGameCirclePlayerLoadsItsFriends()
		{
			var friend = new AGSPlayer { playerId = "f1", alias = "Friend" };
			// The friend is added before the local player is built. IsMyFriend stays false until
			// LoadFriends has run.
			GameCircleStandIn.friends.Add(friend);
			var local = new GBGameCirclePlayer(GameCircleStandIn.localPlayer, false, true);
			Assert.False(local.IsMyFriend(friend));

			List<IGBPlayer> friends = null;
			local.LoadFriendsFinished += (f, e) => friends = f;
			local.LoadFriends();
			Assert.Equal("f1", friends[0].ID);
			Assert.True(friends[0].IsFriend);
			Assert.True(local.IsMyFriend(friend));

			GBGameServicesError error = null;
			// This player is built from the friend's record. LoadFriends on it ends with
			// LOAD_FRIENDS_FOR_PLAYER_NOT_SUPPORTED instead of a list.
			var other = new GBGameCirclePlayer(friend, true);
			other.LoadFriendsFinished += (f, e) => error = e;
			other.LoadFriends();
			Assert.Equal(GBGameServicesError.LOAD_FRIENDS_FOR_PLAYER_NOT_SUPPORTED, error.Code);
		}

		[Fact]
		public void GameCirclePlayerPhotoComesFromItsAvatarUrl()
		{
			// The photo URL is taken from the record's avatarUrl, here a file holding the Png
			// bytes.
			var player = new GBGameCirclePlayer(new AGSPlayer { playerId = "p", avatarUrl = FileUrl(Png) }, false);
			Assert.Equal(new GBGameServicesError[] { null }, LoadPhoto(player));
			Assert.Equal(4, player.Photo.width);
		}

		[Fact]
		public void DeviceResultsSortTrimAndRankFromTheLowestIncomingRank()
		{
			var scores = new List<IGBLeaderboardScore> { Score(10, 5), Score(30, 3), Score(20, 7) };
			// With a limit of 2, the rows are sorted high to low and cut to 30 and 20. Ranks count
			// on from the lowest incoming rank, 3, so 20 gets 4 even though it came in at 7.
			var results = new GBDeviceLeaderboardResults("Board", scores, null, 2);
			Assert.Equal(new long[] { 30, 20 }, Values(results));
			Assert.Equal(3, results.ScoreForIndex(0).Rank);
			Assert.Equal(4, results.ScoreForIndex(1).Rank);

			// The extra false reverses the order, so the lowest values are kept: 10, 20.
			results = new GBDeviceLeaderboardResults("Board", scores, null, 2, false);
			Assert.Equal(new long[] { 10, 20 }, Values(results));
			// With tied values and a limit of -1, the local player's row must come first.
			var tied = new List<IGBLeaderboardScore> { Score(10, 1), Score(10, 2, true) };
			Assert.True(new GBDeviceLeaderboardResults("Board", tied, null, -1, false).ScoreForIndex(0).Player.IsLocalPlayer);

			// The values are more than int.MaxValue apart, so the sort must compare longs without
			// narrowing their difference. With no limit given, both rows stay, highest first.
			var far = new List<IGBLeaderboardScore> { Score(0, 1), Score(3000000000L, 2) };
			Assert.Equal(new long[] { 3000000000L, 0 }, Values(new GBDeviceLeaderboardResults("Board", far, null)));
		}

		[Fact]
		public void MergedResultsFavorNoneOrTheBaseSet()
		{
			var baseSet = new GBDeviceLeaderboardResults("Board", new List<IGBLeaderboardScore> { Score(100, 1), Score(50, 2) }, null, 3);
			// FAVOR_NONE merges 70 and 80 by value into the base set's limit of 3. That leaves
			// 100, 80, 70, drops 50, and renumbers the third row to rank 3.
			var none = new GBMergedLeaderboardResults(baseSet, true, GBMergedLeaderboardResultsType.FAVOR_NONE, Score(70, 0), Score(80, 0));
			Assert.Equal(new long[] { 100, 80, 70 }, Values(none));
			Assert.Equal(3, none.ScoreForIndex(2).Rank);

			// Built fresh so the second merge starts from the same two rows.
			baseSet = new GBDeviceLeaderboardResults("Board", new List<IGBLeaderboardScore> { Score(100, 1), Score(50, 2) }, null, 3);
			// FAVOR_BASE_SET keeps both base rows and fills the one free slot with the best extra,
			// 80.
			var favorBase = new GBMergedLeaderboardResults(baseSet, true, GBMergedLeaderboardResultsType.FAVOR_BASE_SET, Score(70, 0), Score(80, 0));
			Assert.Equal(new long[] { 100, 80, 50 }, Values(favorBase));
		}

		[Fact]
		public void DisplayScoresPlaceTheLocalPlayerByItsRank()
		{
			var rows = new List<IGBLeaderboardScore> { Score(50, 5), Score(40, 6) };
			// The rows sit at ranks 5 and 6, and the local player at rank 2 is ahead of them. So
			// two display slots give it the first place and one row: 90, 50.
			var ahead = new GBDeviceLeaderboardResults("Board", rows, Score(90, 2, true));
			Assert.Equal(new long[] { 90, 50 }, Values(ahead.GetDisplayScores(2)));

			// At rank 10 the local player is behind both rows and takes the last slot. Two slots
			// give 50, 7 and three give 50, 40, 7; with false it is left out and only rows show.
			var behind = new GBDeviceLeaderboardResults("Board", rows, Score(7, 10, true));
			Assert.Equal(new long[] { 50, 7 }, Values(behind.GetDisplayScores(2)));
			Assert.Equal(new long[] { 50, 40, 7 }, Values(behind.GetDisplayScores(3)));
			Assert.Equal(new long[] { 50, 40 }, Values(behind.GetDisplayScores(2, false)));
		}

		[Fact]
		public void FormatIntegerScoreGroupsThousands()
		{
			var saved = CultureInfo.CurrentCulture;
			// en-US makes the group separator a comma. The finally block restores the culture so
			// later tests keep their own.
			CultureInfo.CurrentCulture = new CultureInfo("en-US");
			try {
				Assert.Equal("1,234,567", GBLeaderboardScore.FormatIntegerScore(1234567));
			} finally {
				CultureInfo.CurrentCulture = saved;
			}
		}

		[Fact]
		public void ImageCacheAddsGetsAndDisposesImages()
		{
			var cache = GBPlayerImageCache.Instance;
			// The cache lives on a GameObject with this fixed name.
			Assert.Equal("_GB Player Image Cache", cache.gameObject.name);
			var player = new GBDevicePlayer("Device");
			var image = new Texture2D(1, 1);
			// AddToCache also makes the image the player's Photo.
			cache.AddToCache(player, image);
			Assert.Same(image, cache.GetImage(player));
			Assert.Same(image, player.Photo);
			Assert.True(cache.ContainsImage(player));

			cache.DisposeImage(player);
			Assert.False(cache.ContainsImage(player));
			Assert.Null(cache.GetImage(player));
			// DisposeImage destroys the texture. Unity's overloaded == reports a destroyed object
			// as null, which is what this checks.
			Assert.True(image == null);

			cache.AddToCache(player, new Texture2D(1, 1));
			// Dispose clears every entry, including one added just before it.
			cache.Dispose();
			Assert.False(cache.ContainsImage(player));
		}
	}
}
