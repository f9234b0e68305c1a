using System;
using System.Collections;
using System.Collections.Generic;

namespace Rentavel
{
	/// <summary>
	/// A wave that launches spawns, one an update while it can, and finishes when none is left to
	/// launch and none is active.
	/// </summary>
	public abstract class GBSpawnWave : GBWave
	{
		private List<GBSpawn> ActiveSpawns = new List<GBSpawn>();

		public GBSpawnWave(IGBCoroutineController controller) : base(controller)
		{
		}

		public override int ActiveSpawnCount {
			get {
				return ActiveSpawns.Count;
			}
		}

		public override bool IsFinished {
			get {
				return CanLaunchSpawn() == false && ActiveSpawns.Count == 0;
			}
		}

		internal virtual void AddActiveSpawn(GBSpawn spawn)
		{
			ActiveSpawns.Add(spawn);
		}

		internal void RemoveActiveSpawn(GBSpawn spawn)
		{
			ActiveSpawns.Remove(spawn);
		}

		public override void ProcessActiveSpawn(Action<GBSpawn> processor)
		{
			foreach (var spawn in ActiveSpawns.ToArray()) {
				processor(spawn);
			}
		}

		protected abstract bool CanLaunchSpawn();

		/// <summary>
		/// The game's wave checks out a spawn and calls spawn.ActivateSpawn(point, this).
		/// </summary>
		protected abstract void LaunchSpawn();

		protected override IEnumerator WaveUpdate()
		{
			while (this.IsFinished == false) {
				if (CanLaunchSpawn()) {
					LaunchSpawn();
				}
				yield return GBYieldInstructions.ContinueUpdate;
			}
		}

		public override void Stop()
		{
			base.Stop();
			ProcessActiveSpawn((GBSpawn s) => s.p_DeactivateSpawn(false));
			ActiveSpawns.Clear();
		}

		public override void Pause()
		{
			base.Pause();
			ProcessActiveSpawn((GBSpawn s) => s.PauseSpawn());
		}

		public override void Resume()
		{
			base.Resume();
			ProcessActiveSpawn((GBSpawn s) => s.ResumeSpawn());
		}
	}
}
