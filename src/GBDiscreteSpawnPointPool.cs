/*
 * Hands out spawn points from a fixed list in order, optionally shuffled or reversed. The order is
 * rebuilt each time the list runs out, and a skip that runs past the end carries its leftover into
 * the new cycle.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Rentavel
{
	public class GBDiscreteSpawnPointPool : GBSpawnPointPool
	{
		public List<GBSpawnPoint> Points;
		public List<GBSpawnPoint> Pool;
		public bool AutoFill = true;
		private int NextIdx = 0;
		
		public override int Count {
			get {
				return Pool.Count;
			}
		}
		
		/// <summary>
		/// With AutoFill set, the inspector list is replaced by the child GBSpawnPoint components.
		/// </summary>
		void Start() {
			if(AutoFill) {
				Points.Clear();
				
				base.gameObject.ProcessChildComponents<GBSpawnPoint>((GBSpawnPoint p) => {
					Points.Add(p);
				});
			}
		}
		
		public override void ResetPool() {
			Pool.Clear();
			Pool.AddRange(Points);
			
			if(Random) {
				Pool.Shuffle();
			}
			
			if(Reverse) {
				Pool.Reverse();
			}
			
			
			NextIdx = 0;
		}
		
		public override GBSpawnPoint GetNextPoint () {
			if(NextIdx >= Count) {
				ResetPool();
			}
			
			return Pool[NextIdx++];
		}
		
		public override void SkipPoints(int count) {
			NextIdx += count;
			if(NextIdx >= Count) {
				// For example, with 4 points, NextIdx 3 and a skip of 3, NextIdx reaches 6, so the
				// new cycle starts at index 2.
				var leftOver = NextIdx - Count;
				ResetPool();
				NextIdx = leftOver;
			}
		}
	}
}
