/*
 * Builds a spline path from an ordered list of transforms, which AutoFill takes from the children.
 * It also draws that path as an editor gizmo with the chosen easing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Rentavel
{
	public class GBPath : GBMonoBehaviour
	{
		public bool EaseIn;
		public bool EaseOut;
		public bool AutoFill = true;
		public List<Transform> Points;
		
		public EasingType EaseType = EasingType.Linear;
		
		public bool ShowInEditor = true;
		
		void OnDrawGizmos()
		{
			// Drawing is skipped when fewer than two points exist.
			if(ShowInEditor && Points.Count >= 2) {
				Spline.GizmoDraw(GetPath(), 1f, EaseType, EaseIn, EaseOut);
			}
		}
		
		/// <summary>
		/// Counts by iterating Points, so the result always equals Points.Count.
		/// </summary>
		public int Count 
		{
			get {
				var c = 0;
				foreach(var p in Points) {
					++c;
				}
				return c;
			}
		}
		
		/// <summary>
		/// Copies the points' current world positions into a new path, so moving the transforms
		/// later does not change a path already returned.
		/// </summary>
		public Spline.Path GetPath()
		{
			var sp = new Spline.Path();
			var waypoints = new Vector3[Points.Count];
			for(int i = 0; i < waypoints.Length; ++i) {
				waypoints[i] = Points[i].position;
			}
			sp.path = waypoints;
			return sp;
		}
		
		/// <summary>
		/// Filled in Awake so GetPath works in other components' Start.
		/// </summary>
		void Awake() {
			if(AutoFill) {
				Points.Clear();
				
				base.gameObject.ProcessChildComponents<Transform>((Transform p) => {
					Points.Add(p);
				});
			}
		}
	}
}
