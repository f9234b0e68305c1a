/*
 * Generates spawn points on the line from Begin to End, reusing one generated child GameObject for
 * each point returned. In continuous mode (SegmentCount 0 or less) each point lies at a random
 * fraction of the line. Otherwise the line is split into SegmentCount evenly spaced positions,
 * handed out once each per cycle in order, shuffled or reversed, and the cycle is then rebuilt.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Rentavel
{
	public class GBRangedSpawnPointPool : GBSpawnPointPool
	{
		public Transform Begin;
		public Transform End;
		public int SegmentCount = 0;
		/// <summary>
		/// Remaining indexes of the current cycle, consumed from the end of the list.
		/// </summary>
		private List<int> Indexes = new List<int>();
		private GBSpawnPoint ReturnedPoint;
		
		public override int Count {
			get {
				// Continuous mode reports int.MaxValue, since it never runs out.
				return SegmentCount > 0 ? SegmentCount : int.MaxValue;
			}
		}
		public float Width {
			get {
				return Mathf.Abs(End.position.x - Begin.position.x);
			}
		}
		public float Height {
			get {
				return Mathf.Abs(Begin.position.y - End.position.y);
			}
		}
		public float Length {
			get {
				return (End.position - Begin.position).magnitude;
			}
		}
		
		public void SetSegmentLength(float len)
		{
			if(len <= 0) {
				SegmentCount = 0;
			} else {
				// For example, a length of 10 with len 3 gives 3 segments, and a len longer than
				// the line still gives 1.
				SegmentCount = Mathf.FloorToInt (Length / len);
				if(SegmentCount <= 0) {
					SegmentCount = 1;
				}
			}
			ResetPool();
		}
		
		public void SetContinuous()
		{
			SetSegmentLength(0);
		}
		public bool IsContinuous()
		{
			return SegmentCount <= 0;
		}
		
		public override void ResetPool()
		{
			Indexes.Clear();
			if(IsContinuous() == false) {
				// Added in descending order so that popping from the end yields 0, 1, 2 and so on;
				// Reverse flips that to descending.
				for(int i = SegmentCount - 1; i >= 0; --i) {
					Indexes.Add(i);
				}
				if(Random) {
					Indexes.Shuffle();
				}
				if(Reverse) {
					Indexes.Reverse();
				}
			}
		}
		
		public override GBSpawnPoint GetNextPoint ()
		{
			if(ReturnedPoint == null) {
				var vObj = new GameObject("_GeneratedSpawnPoint");
				ReturnedPoint = vObj.AddComponent<GBSpawnPoint>();
				vObj.transform.parent = this.transform;
			}
			
			// With SegmentCount 1 its one index maps to 0 (Begin); otherwise index i of n maps
			// to i/(n-1), e.g. 2 of 5 gives 0.5.
			var rValue = IsContinuous() ? UnityEngine.Random.Range(0.0f, 1.0f) : GetNextIndex() / (SegmentCount > 1 ? SegmentCount - 1.0f : 1.0f);
			
			ReturnedPoint.transform.position = Vector3.Lerp(Begin.position, End.position, rValue);
			ReturnedPoint.transform.SetRotation(Vector3.Lerp(Begin.rotation.eulerAngles, End.rotation.eulerAngles, rValue), Space.Self);
			
			// The same object comes back on every call, so its transform must be read before the
			// next point is requested.
			return ReturnedPoint; 
		}
		
		private int GetNextIndex () {
			if(Indexes.Count == 0) {
				ResetPool();
			}
			var rVal = Indexes[Indexes.Count - 1];
			Indexes.RemoveAt(Indexes.Count - 1);
			return rVal;
		}
		
		public override void SkipPoints (int count)
		{
			// In continuous mode there is no sequence to advance, so skipping does nothing.
			if(IsContinuous() == false) {
				while(count-- > 0) {
					GetNextIndex();
				}
			}
		}
	}
}
