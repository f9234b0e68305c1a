/*
 * A wave made of other waves. Starting it starts each child not yet started, then its own
 * coroutine, which just waits until every child reports finished. Stop, pause and resume act on
 * the round first and reach the children only once the round has started. Active spawn counts are
 * summed across children, and spawn processing is forwarded to each child.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Rentavel
{
	public class GBRound : GBWave
	{
		private List<GBWave> Waves;
		
		public GBRound(IGBCoroutineController controller) : base(controller) {
			Waves = new List<GBWave>();
		}
		
		public GBRound(IGBCoroutineController controller, params GBWave[] waves) : base(controller) {
			Waves = new List<GBWave>();
			
			AddWave(waves);
		}
		
		public int WaveCount {
			get {
				return Waves.Count;
			}
		}
		
		public override int ActiveSpawnCount {
			get {
				var aCount = 0;
				for(int i = 0; i < Waves.Count; ++i) {
					aCount += Waves[i].ActiveSpawnCount;
				}
				return aCount;
			}
		}
		
		public void AddWave(GBWave wave) {
			Waves.Add(wave);
		}
		
		public void AddWave(params GBWave[] waves) {
			for(int i = 0; i < waves.Length; ++i) {
				AddWave(waves[i]);
			}
		}
		
		public GBWave GetWave(int i) {
			return Waves[i];
		}
		
		/// <summary>
		/// Dropped waves no longer count toward ActiveSpawnCount, IsFinished or forwarded control
		/// calls.
		/// </summary>
		public void RemoveFinishedWaves() {
			Waves.RemoveAll(WaveIsFinished);
		}
		
		/// <summary>
		/// A round with no waves counts as finished.
		/// </summary>
		public override bool IsFinished {
			get {
				for(int i = 0; i < Waves.Count; ++i) {
					if(Waves[i].IsFinished == false) {
						return false;
					}
				}
				return true;
			}
		}
		
		public override void ProcessActiveSpawn (Action<GBSpawn> processor)
		{
			for(int i = 0; i < Waves.Count; ++i) {
				Waves[i].ProcessActiveSpawn(processor);
			}
		}
		
		protected override IEnumerator WaveUpdate() {
			while(this.IsFinished == false) {
				yield return GBYieldInstructions.ContinueUpdate;
			}
		}
		
		public override GBCoroutine Start ()
		{
			for(int i = 0; i < Waves.Count; ++i) {
				if(Waves[i].HasStarted == false)
					Waves[i].Start();	
			}
			return base.Start();
		}
		
		public override void Stop ()
		{
			base.Stop ();
			if(this.HasStarted) {
				for(int i = 0; i < Waves.Count; ++i) {
					Waves[i].Stop();
				}
			}
		}
		
		public override void Pause ()
		{
			base.Pause ();
			if(this.HasStarted) {
				for(int i = 0; i < Waves.Count; ++i) {
					Waves[i].Pause();
				}
			}
		}
		
		public override void Resume ()
		{
			base.Resume ();
			if(this.HasStarted) {
				for(int i = 0; i < Waves.Count; ++i) {
					Waves[i].Resume();
				}
			}
		}
		
		private static bool WaveIsFinished(GBWave w) {
			return w.IsFinished;
		}
	}
}
