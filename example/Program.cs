// The README's example: a game's script on the stand-ins, which plays the engine's frames itself.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rentavel;

namespace Example
{
	/// <summary>
	/// An enemy that walks right for three frames, then leaves.
	/// </summary>
	public class Enemy : GBSpawn
	{
		/// <summary>
		/// Each pass of the loop moves the enemy one unit along x and yields ContinueUpdate, so the
		/// three moves are spread over three resumptions, and only after the third does it log and
		/// call DeactivateSpawn.
		/// </summary>
		public override IEnumerator UpdateSpawn()
		{
			for (int i = 0; i < 3; ++i) {
				// Moves in the parent's space, while the log below prints the world position.
				transform.localPosition = transform.localPosition + new Vector3(1, 0, 0);
				yield return GBYieldInstructions.ContinueUpdate;
			}
			Console.WriteLine(gameObject.name + " leaves at " + transform.position);
			DeactivateSpawn();
		}
	}

	/// <summary>
	/// Launches its enemies from the pool, one at each spawn point in turn.
	/// </summary>
	public class EnemyWave : GBCountWave
	{
		private GBSpawnPool Pool;
		private GBSpawnPointPool Points;

		public EnemyWave(int count, IGBCoroutineController controller, GBSpawnPool pool, GBSpawnPointPool points) : base(count, controller)
		{
			Pool = pool;
			Points = points;
		}

		/// <summary>
		/// Takes one enemy from the pool and activates it at the point pool's next point, with this
		/// wave as the second argument.
		/// </summary>
		protected override void LaunchSpawn()
		{
			var enemy = Pool.CheckoutPooledItem();
			enemy.ActivateSpawn(Points.GetNextPoint(), this);
			Console.WriteLine(enemy.gameObject.name + " launched at " + enemy.transform.position);
		}
	}

	public static class Program
	{
		public static void Main()
		{
			var controller = new GameObject("Controller").AddComponent<GBCoroutineController>();
			var enemies = new GameObject("Enemies");
			// Only three enemies are built for a wave of five, which is why the closing line
			// reports how far the pool grew.
			for (int i = 0; i < 3; ++i) {
				var enemy = new GameObject("Enemy" + i);
				enemy.transform.parent = enemies.transform;
				enemy.AddComponent<Enemy>();
				enemy.SetActive(false);
			}
			var pool = enemies.AddComponent<GBSpawnPool>();
			var line = new GameObject("Line");
			var points = line.AddComponent<GBRangedSpawnPointPool>();
			// End sits 10 units up y from Begin, so a segment length of 5 cuts the line into two
			// segments.
			points.Begin = new GameObject("Begin").transform;
			points.End = new GameObject("End").transform;
			points.End.position = new Vector3(0, 10, 0);
			points.SetSegmentLength(5);

			var wave = new EnemyWave(5, controller, pool, points);
			wave.Start();
			var frames = 0;
			// Frames are played by hand, one StandIn.PlayFrame per pass, until the wave reports
			// itself finished.
			while (wave.IsFinished == false) {
				StandIn.PlayFrame();
				++frames;
			}
			Console.WriteLine("Wave of 5 finished after " + frames + " frames; the pool grew to " + pool.SourceCount);

			var services = GBGameServices.Instance;
			// The handlers are attached before the requests because, as the tests show, the
			// answers arrive during the calls themselves; a null error means success.
			services.AuthenticateFinished += e => Console.WriteLine("Signed in: " + (e == null ? services.LocalPlayer.ToString() : e.Message));
			services.ReportScoreFinished += e => Console.WriteLine("Score reported: " + (e == null ? "ok" : e.Message));
			services.LoadScoresFinished += (results, e) => {
				Console.WriteLine("Leaderboard " + results.Title + ":");
				foreach (var score in results.GetDisplayScores()) {
					Console.WriteLine("  " + score);
				}
			};
			// Rival's 5000 goes straight onto the board before sign-in, so once the local 4200 is
			// reported, the load of ranks 1 to 10 lists Rival first and the local player second.
			GameCircleStandIn.PostScore("high-scores", new AGSPlayer { playerId = "rival", alias = "Rival" }, 5000);
			services.Authenticate(true, false);
			services.ReportScore("high-scores", 4200);
			services.LoadScores("high-scores", 1, 10, false);

			var store = GBInAppPurchase.Instance;
			AmazonStoreStandIn.catalogue.Add(new AmazonItem("extra-life", "Extra Life", "One more try", "$0.99"));
			store.InitializeInAppPurchases(new[] { "extra-life" }, null, e => Console.WriteLine("Store initialized: " + (e == null ? "ok" : e.Message)));
			store.GetProducts(new[] { "extra-life" }, (List<IGBProduct> products, List<string> unavailable, GBInAppPurchaseError e) => {
				foreach (var product in products) {
					Console.WriteLine("Product " + product.ProductID() + ": " + product.DisplayName() + " at " + product.DisplayPrice());
				}
			});
			// As the tests show, the store refuses purchases until it is set paid, and nothing
			// here sets it, so the refusal branch is the one expected.
			store.BuyProduct("extra-life", false, e => Console.WriteLine(e == null ? "Bought" : "Purchase refused: " + e.Message));
		}
	}
}
