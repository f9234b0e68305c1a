/*
 * A spawn wave limited to a fixed number of launches. Each spawn added as active uses up one
 * launch, and CanLaunchSpawn reports true only while some remain.
 */
using UnityEngine;

namespace Rentavel
{
	public abstract class GBCountWave : GBSpawnWave
	{
		protected int SpawnCount {get; private set;}
		protected int RemainingSpawn {get; private set;}
		
		public GBCountWave(int spawnCount, IGBCoroutineController controller) : base(controller) {
			SpawnCount = spawnCount;
			RemainingSpawn = spawnCount;
		}
		
		internal override void AddActiveSpawn(GBSpawn spawn) {
			base.AddActiveSpawn(spawn);
			// Clamped at zero so spawns added past the count never drive the remainder negative.
			if(--RemainingSpawn < 0) {
				RemainingSpawn = 0;
			}
		}
		
		protected override bool CanLaunchSpawn() {
			return RemainingSpawn > 0;
		}
	}
}
