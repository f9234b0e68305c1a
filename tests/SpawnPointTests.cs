/*
 * Tests spawn point pools and spawn points. A discrete pool hands out its child points in order,
 * reversed or shuffled, one pass at a time. A ranged pool picks points along the line from Begin
 * to End, and a rect pool walks grid cell corners; both can instead pick anywhere in continuous
 * mode. Each GetNextPoint returns an object whose transform holds the chosen place. The last two
 * tests check how a point copies its place to another object, and how a path takes its children
 * and draws its segments.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Rentavel.Tests
{
	public class SpawnPointTests : TestScene
	{
		private static GBDiscreteSpawnPointPool Discrete(int count)
		{
			var root = new GameObject("Points");
			for (int i = 0; i < count; ++i) {
				Child(root, "P" + i, i).AddComponent<GBSpawnPoint>();
			}
			var pool = root.AddComponent<GBDiscreteSpawnPointPool>();
			// One frame lets the pool gather its child points before any are asked for.
			Frames(1);
			return pool;
		}

		private static List<string> Names(GBSpawnPointPool pool, int count)
		{
			var names = new List<string>();
			for (int i = 0; i < count; ++i) {
				names.Add(pool.GetNextPoint().gameObject.name);
			}
			return names;
		}

		[Fact]
		public void DiscretePoolHandsOutItsChildPointsOnePassAtATime()
		{
			var pool = Discrete(3);
			// After P2 a new pass starts at P0. Count stays the number of child points.
			Assert.Equal(new[] { "P0", "P1", "P2", "P0" }, Names(pool, 4));
			Assert.Equal(3, pool.Count);
		}

		[Fact]
		public void DiscretePoolReversesOrShufflesEachPass()
		{
			var pool = Discrete(4);
			pool.Reverse = true;
			pool.ResetPool();
			Assert.Equal(new[] { "P3", "P2", "P1", "P0" }, Names(pool, 4));

			pool.Reverse = false;
			pool.Random = true;
			pool.ResetPool();
			// Random only shuffles within a pass, so one pass's names, sorted, are each point
			// exactly once.
			Assert.Equal(new[] { "P0", "P1", "P2", "P3" }, Names(pool, 4).OrderBy(n => n));
		}

		[Fact]
		public void DiscreteSkipPastTheEndCarriesOverIntoTheNextPass()
		{
			var pool = Discrete(5);
			Names(pool, 3);
			// After P0 to P2, skipping four passes P3 and P4, ends the pass, then skips P0 and P1
			// of the next, so P2 comes out.
			pool.SkipPoints(4);
			Assert.Equal("P2", pool.GetNextPoint().gameObject.name);
		}

		[Fact]
		public void RangedPoolGivesPointsOnSegmentsOrAnywhereOnTheLine()
		{
			var root = new GameObject("Line");
			var pool = root.AddComponent<GBRangedSpawnPointPool>();
			pool.Begin = Child(root, "Begin").transform;
			pool.End = Child(root, "End", 10).transform;

			// On this line of length 10, a segment length of 3 is expected to give 3 points at x =
			// 0, 5 and 10.
			pool.SetSegmentLength(3);
			Assert.Equal(3, pool.Count);
			foreach (var x in new[] { 0f, 5f, 10f }) {
				AssertAt(x, 0, 0, pool.GetNextPoint().transform.position);
			}
			// A segment longer than the line leaves a single point at Begin.
			pool.SetSegmentLength(20);
			Assert.Equal(1, pool.Count);
			AssertAt(0, 0, 0, pool.GetNextPoint().transform.position);

			pool.SetContinuous();
			Assert.True(pool.IsContinuous());
			// Continuous mode may return any x from 0 to 10 on the line.
			for (int i = 0; i < 20; ++i) {
				var p = pool.GetNextPoint().transform.position;
				Assert.InRange(p.x, 0, 10);
				Assert.Equal(0, p.y);
			}
		}

		[Fact]
		public void RectPoolWalksTheGridCellCorners()
		{
			var pool = new GameObject("Rect").AddComponent<GBRectSpawnPointPool>();
			pool.TopLeft = new Vector3(0, 0, 5);
			pool.BottomRight = new Vector3(6, 4, 5);
			// Cells of 2 by 2 over these corners are expected to give six points, with x in 0, 2,
			// 4 and y in 4, 6.
			pool.SetGridCellSize(2, 2);
			Assert.Equal(6, pool.Count);

			pool.ResetPool();
			// The forward walk steps along x first, then moves to the next y.
			AssertAt(0, 4, 5, pool.GetNextPoint().transform.position);
			AssertAt(2, 4, 5, pool.GetNextPoint().transform.position);
			AssertAt(4, 4, 5, pool.GetNextPoint().transform.position);
			AssertAt(0, 6, 5, pool.GetNextPoint().transform.position);

			pool.Reverse = true;
			// After a reset with Reverse the first point is still 0,4, and the rest run backwards
			// from the last corner, 4,6.
			pool.ResetPool();
			AssertAt(0, 4, 5, pool.GetNextPoint().transform.position);
			AssertAt(4, 6, 5, pool.GetNextPoint().transform.position);
			AssertAt(2, 6, 5, pool.GetNextPoint().transform.position);

			pool.Random = true;
			// Random picks only among the same six corners.
			for (int i = 0; i < 20; ++i) {
				var p = pool.GetNextPoint().transform.position;
				Assert.Contains(p.x, new[] { 0f, 2f, 4f });
				Assert.Contains(p.y, new[] { 4f, 6f });
			}
		}

		[Fact]
		public void RectPoolContinuousGivesPointsInsideTheRectangle()
		{
			var pool = new GameObject("Rect").AddComponent<GBRectSpawnPointPool>();
			pool.TopLeft = new Vector3(0, 0, 5);
			pool.BottomRight = new Vector3(6, 4, 5);
			pool.SetContinuous();
			// A continuous rect has no fixed number of points and reports int.MaxValue.
			Assert.Equal(int.MaxValue, pool.Count);
			for (int i = 0; i < 20; ++i) {
				var p = pool.GetNextPoint().transform.position;
				Assert.InRange(p.x, 0, 6);
				Assert.InRange(p.y, 0, 4);
				// Every point keeps the corners' z of 5.
				Assert.Equal(5, p.z);
			}
		}

		[Fact]
		public void SpawnPointCopiesItsPlaceAndHidesItsVisuals()
		{
			var point = Child(null, "Point", 3, 4, 5);
			point.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
			var visual = Child(point, "Visual");
			var renderer = point.AddComponent<Renderer>();
			var spawnPoint = point.AddComponent<GBSpawnPoint>();
			var obj = Child(null, "Enemy", 0, 0, -1);

			// Without true, SetTransform copies the point's x, y and rotation but keeps the
			// object's own z of -1. With true, z is copied too.
			spawnPoint.SetTransform(obj);
			AssertAt(3, 4, -1, obj.transform.position);
			AssertAt(0, 0, 90, obj.transform.rotation.eulerAngles);
			spawnPoint.SetTransform(obj, true);
			AssertAt(3, 4, 5, obj.transform.position);

			// After one frame the point hides its child visual and disables its renderer, but
			// stays active itself.
			Frames(1);
			Assert.False(visual.activeSelf);
			Assert.False(renderer.enabled);
			Assert.True(point.activeSelf);
		}

		[Fact]
		public void PathTakesItsChildrenAndDrawsTheirSegments()
		{
			var root = Child(null, "Path", 10);
			Child(root, "A");
			Child(root, "B", 1);
			Child(root, "C", 1, 2);
			// Added after its children, the path takes A, B and C as its points in child order.
			var path = root.AddComponent<GBPath>();

			Assert.Equal(3, path.Count);
			// GetPath gives world positions: the root at x 10 shifts each child, so C becomes
			// 11,2,0.
			var points = path.GetPath().path;
			AssertAt(10, 0, 0, points[0]);
			AssertAt(11, 2, 0, points[2]);

			// Three points draw two lines; the second runs from B at 11,0,0 to C.
			StandIn.DrawGizmos();
			Assert.Equal(2, Gizmos.lines.Count);
			AssertAt(11, 0, 0, Gizmos.lines[1][0]);
			AssertAt(11, 2, 0, Gizmos.lines[1][1]);

			// With one point left there is no segment, so nothing is drawn.
			path.Points.RemoveRange(1, 2);
			StandIn.DrawGizmos();
			Assert.Empty(Gizmos.lines);
		}
	}
}
