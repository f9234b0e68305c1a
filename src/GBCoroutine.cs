using System;
using System.Collections;

namespace Rentavel
{
	/// <summary>
	/// A routine stepped once per update by its controller while not paused; done when it ends or is stopped.
	/// </summary>
	public class GBCoroutine
	{
		private Func<IEnumerator> Routine;
		private IEnumerator Running;
		private bool _paused;

		public GBCoroutine(Func<IEnumerator> routine, string name)
		{
			Routine = routine;
			Name = name;
		}

		public string Name { get; private set; }
		internal bool IsDone { get; private set; }

		public void Pause()
		{
			_paused = true;
		}

		public void Resume()
		{
			_paused = false;
		}

		public void Stop()
		{
			IsDone = true;
		}

		public bool Paused()
		{
			return _paused;
		}

		/// <summary>
		/// Runs the routine to its next yield, unless paused or done.
		/// </summary>
		internal void Step()
		{
			if (IsDone || _paused) {
				return;
			}
			if (Running == null) {
				Running = Routine();
			}
			if (Running.MoveNext() == false) {
				IsDone = true;
			}
		}
	}
}
