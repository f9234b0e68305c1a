using System.Collections.Generic;
using UnityEngine;

namespace Rentavel
{
	/// <summary>
	/// Keeps the coroutines it started and steps each once in its Update.
	/// </summary>
	public class GBCoroutineController : GBMonoBehaviour, IGBCoroutineController
	{
		private List<GBCoroutine> Routines = new List<GBCoroutine>();

		public void StartCoroutine(GBCoroutine routine, GBCoroutineStartCycle cycle)
		{
			Routines.Add(routine);
		}

		void Update()
		{
			// Routines started during this update take their first step in the next one.
			foreach (var routine in Routines.ToArray()) {
				routine.Step();
			}
			Routines.RemoveAll(r => r.IsDone);
		}
	}
}
