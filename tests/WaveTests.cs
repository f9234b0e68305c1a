/*
 * Tests spawns, spawn groups, count waves and rounds, run one frame at a time by a
 * GBCoroutineController. Walker steps once per frame for Life frames, then deactivates. WalkerWave
 * launches each spawn by checking a walker out of a GBSpawnPool and activating it at the next
 * spawn point. Scene must run before Wave, because the wave takes the controller, pool and points
 * it stores. The tests follow how many spawns each wave or round counts as active and when it
 * reports finished.
 */
using System.Collections;
using UnityEngine;
using Xunit;

namespace Rentavel.Tests
{
	/// <summary>
	/// The game's spawn: it walks for Life frames, then deactivates itself.
	/// </summary>
	public class Walker : GBSpawn
	{
		public int Life = 2;
		/// <summary>
		/// Tests read this to see whether a walker stepped, was held by a pause, or was never used.
		/// </summary>
		public int Steps { get; private set; }

		/// <summary>
		/// Each ContinueUpdate yield ends one frame's step, so Steps rises by one per frame. After
		/// Life steps, DeactivateSpawn ends the walker.
		/// </summary>
		public override IEnumerator UpdateSpawn()
		{
			for (int i = 0; i < Life; ++i) {
				Steps++;
				yield return GBYieldInstructions.ContinueUpdate;
			}
			DeactivateSpawn();
		}
	}

	/// <summary>
	/// The game's wave: each launch checks a walker out of the pool and activates it at the next point.
	/// </summary>
	public class WalkerWave : GBCountWave
	{
		private GBSpawnPool Pool;
		private GBSpawnPointPool Points;
		/// <summary>
		/// Counts calls to Start, so a test can check that each wave was started once.
		/// </summary>
		public int Starts;

		public WalkerWave(int count, IGBCoroutineController controller, GBSpawnPool pool, GBSpawnPointPool points) : base(count, controller)
		{
			Pool = pool;
			Points = points;
		}

		public override GBCoroutine Start()
		{
			Starts++;
			return base.Start();
		}

		protected override void LaunchSpawn()
		{
			// Each launch needs a free walker in the pool and the next point, and the wave is
			// passed as the walker's owner.
			Pool.CheckoutPooledItem().ActivateSpawn(Points.GetNextPoint(), this);
		}
	}

	public class WaveTests : TestScene
	{
		private GBCoroutineController Controller;
		private GBSpawnPool Pool;
		private GBDiscreteSpawnPointPool Points;

		/// <summary>
		/// A controller, a pool of inactive walkers and two spawn points, started by one frame.
		/// </summary>
		private void Scene(int walkers, int life)
		{
			Controller = new GameObject("Controller").AddComponent<GBCoroutineController>();
			var poolObject = new GameObject("Walkers");
			for (int i = 0; i < walkers; ++i) {
				var walker = Child(poolObject, "Walker" + i);
				walker.AddComponent<Walker>().Life = life;
				walker.SetActive(false);
			}
			Pool = poolObject.AddComponent<GBSpawnPool>();
			var pointsObject = new GameObject("Points");
			Child(pointsObject, "P0", 5, 6).AddComponent<GBSpawnPoint>();
			Child(pointsObject, "P1", 7, 8).AddComponent<GBSpawnPoint>();
			Points = pointsObject.AddComponent<GBDiscreteSpawnPointPool>();
			// The single frame lets the pool and the point pool start up before any wave launches.
			Frames(1);
		}

		private WalkerWave Wave(int count)
		{
			return new WalkerWave(count, Controller, Pool, Points);
		}

		[Fact]
		public void SpawnStepsOnceAFrameUntilItReturnsToThePool()
		{
			Scene(1, 6);
			var wave = Wave(1);
			var spawn = (Walker)Pool.CheckoutPooledItem();
			// Activation places the walker at P0, 5,6,0, and counts it as active in the wave.
			spawn.ActivateSpawn(Points.GetNextPoint(), wave);
			AssertAt(5, 6, 0, spawn.transform.position);
			Assert.Equal(1, wave.ActiveSpawnCount);

			// Two frames give two steps. While paused, two more frames add none.
			Frames(2);
			Assert.Equal(2, spawn.Steps);
			spawn.PauseSpawn();
			Frames(2);
			Assert.Equal(2, spawn.Steps);
			spawn.ResumeSpawn();
			Frames(1);
			Assert.Equal(3, spawn.Steps);

			// With DisablePause set, PauseSpawn is ignored and the walker keeps stepping. Set
			// while paused, it also blocks ResumeSpawn, so Steps stays at 4.
			spawn.DisablePause = true;
			spawn.PauseSpawn();
			Frames(1);
			Assert.Equal(4, spawn.Steps);
			spawn.DisablePause = false;
			spawn.PauseSpawn();
			spawn.DisablePause = true;
			spawn.ResumeSpawn();
			Frames(1);
			Assert.Equal(4, spawn.Steps);

			// ReturnToPool deactivates the walker, drops it from the wave's count and makes it the
			// pool's next item.
			spawn.ReturnToPool();
			Assert.False(spawn.gameObject.activeSelf);
			Assert.True(spawn.IsPooled());
			Assert.Equal(0, wave.ActiveSpawnCount);
			Assert.Same(spawn, Pool.CheckoutPooledItem());
		}

		[Fact]
		public void SpawnGroupActivatesItsChildrenAndEndsAfterThem()
		{
			Scene(0, 0);
			var group = new GameObject("Group");
			Child(group, "A").AddComponent<Walker>().Life = 1;
			Child(group, "B").AddComponent<Walker>().Life = 3;
			var spawn = group.AddComponent<GBSpawnGroup>();
			var wave = Wave(5);

			// A group needs no point. Activating it counts the group and both children, 3 active
			// spawns, and marks the children InGroup.
			spawn.ActivateSpawn(null, wave);
			Assert.Equal(3, wave.ActiveSpawnCount);
			Assert.True(group.transform.GetChild(1).GetComponent<Walker>().InGroup);

			// After three frames the one-frame child is done and the group stays active. Two more
			// frames end the longer child and then the group.
			Frames(3);
			Assert.False(group.transform.GetChild(0).gameObject.activeSelf);
			Assert.True(group.activeSelf);
			Frames(2);
			Assert.False(group.transform.GetChild(1).gameObject.activeSelf);
			Assert.False(group.activeSelf);
			Assert.Equal(0, wave.ActiveSpawnCount);
		}

		[Fact]
		public void CountWaveLaunchesItsCountAndFinishesWhenAllAreDone()
		{
			Scene(4, 2);
			// Four walkers of Life 2 and a wave of 3: after three frames all three launched spawns
			// are still active.
			var wave = Wave(3);
			wave.Start();
			Frames(3);
			Assert.Equal(3, wave.ActiveSpawnCount);
			Assert.False(wave.IsFinished);

			Frames(3);
			Assert.Equal(0, wave.ActiveSpawnCount);
			Assert.True(wave.IsFinished);
			// Two more frames after the finish, only three walkers have ever stepped, so no fourth
			// launch follows.
			Frames(2);
			var used = 0;
			for (int i = 0; i < 4; ++i) {
				used += Pool.transform.GetChild(i).GetComponent<Walker>().Steps > 0 ? 1 : 0;
			}
			Assert.Equal(3, used);
		}

		[Fact]
		public void CountWavePausesResumesAndStopsItsSpawns()
		{
			// Life 10 keeps both walkers running through the whole test.
			Scene(2, 10);
			var wave = Wave(2);
			wave.Start();
			Frames(3);
			var spawn = Pool.transform.GetChild(0).GetComponent<Walker>();
			var steps = spawn.Steps;

			// Pausing the wave holds its spawns; Resume lets them step again on the next frame.
			wave.Pause();
			Frames(2);
			Assert.True(spawn.Paused);
			Assert.Equal(steps, spawn.Steps);
			wave.Resume();
			Frames(1);
			Assert.Equal(steps + 1, spawn.Steps);

			// Stop returns every spawn to the pool at once, yet HasStarted stays true.
			wave.Stop();
			Assert.Equal(0, wave.ActiveSpawnCount);
			Assert.False(spawn.gameObject.activeSelf);
			Assert.True(spawn.IsPooled());
			Assert.True(wave.HasStarted);
		}

		[Fact]
		public void RoundRunsItsWavesAndFinishesWhenAllHave()
		{
			Scene(3, 2);
			var first = Wave(1);
			var second = Wave(2);
			// The first wave is already running when the round starts, and each wave is expected
			// to count one Start.
			first.Start();
			var round = new GBRound(Controller, first, second);
			round.Start();
			Assert.Equal(1, first.Starts);
			Assert.Equal(1, second.Starts);

			Frames(2);
			// One spawn from the first wave and two from the second.
			Assert.Equal(3, round.ActiveSpawnCount);
			Frames(2);
			Assert.True(first.IsFinished);
			Assert.False(round.IsFinished);
			// The first wave is finished, but the round is not until RemoveFinishedWaves drops
			// that wave, leaving one wave and one active spawn.
			round.RemoveFinishedWaves();
			Assert.Equal(1, round.WaveCount);
			Assert.Equal(1, round.ActiveSpawnCount);

			Frames(1);
			Assert.True(round.IsFinished);
		}

		[Fact]
		public void RoundPassesPauseResumeAndStopOnOnceStarted()
		{
			Scene(2, 10);
			var round = new GBRound(Controller, Wave(1), Wave(1));
			// A Pause before Start has no effect: the spawns run unpaused once the round starts.
			round.Pause();
			round.Start();
			Frames(2);
			var spawn = Pool.transform.GetChild(0).GetComponent<Walker>();
			Assert.False(spawn.Paused);

			// Once the round has started, Pause and Resume reach its spawns at once, without a
			// frame in between.
			round.Pause();
			Assert.True(spawn.Paused);
			round.Resume();
			Assert.False(spawn.Paused);

			// Stop returns every spawn to the pool, leaving none active.
			round.Stop();
			Assert.Equal(0, round.ActiveSpawnCount);
			Assert.True(spawn.IsPooled());
		}
	}
}
