using System;
using System.Collections;

namespace Rentavel
{
	/// <summary>
	/// A wave runs its WaveUpdate as a coroutine on its controller from Start on.
	/// </summary>
	public abstract class GBWave
	{
		private GBCoroutine Runner;

		public GBWave(IGBCoroutineController controller)
		{
			Controller = controller;
		}

		public IGBCoroutineController Controller { get; private set; }

		/// <summary>
		/// True from Start on, also after Stop.
		/// </summary>
		public bool HasStarted { get; private set; }

		public abstract int ActiveSpawnCount { get; }
		public abstract bool IsFinished { get; }
		public abstract void ProcessActiveSpawn(Action<GBSpawn> processor);
		protected abstract IEnumerator WaveUpdate();

		public virtual GBCoroutine Start()
		{
			HasStarted = true;
			Runner = new GBCoroutine(WaveUpdate, GetType().Name);
			Controller.StartCoroutine(Runner, GBCoroutineStartCycle.Update);
			return Runner;
		}

		public virtual void Stop()
		{
			if (Runner != null) {
				Runner.Stop();
			}
		}

		public virtual void Pause()
		{
			if (Runner != null) {
				Runner.Pause();
			}
		}

		public virtual void Resume()
		{
			if (Runner != null) {
				Runner.Resume();
			}
		}
	}
}
