/*
 * Tests the generic object pool. Checkouts hand out the pool's inactive children in order, then
 * clones of the first child up to MaxCapacity. After that the empty action decides between null,
 * an exception, or recycling the item checked out longest ago. ResetPool takes every item back
 * inactive, and the first frame fills the pool up to MinCapacity.
 */
using System;
using UnityEngine;
using Xunit;

namespace Rentavel.Tests
{
	public class PoolTests : TestScene
	{
		private static GBGenericObjectPool Pool(int children, int maxCapacity, GBPoolEmptyAction emptyAction)
		{
			var poolObject = Child(new GameObject("Pools"), "Bullets");
			// Children are made inactive before the pool component exists, so the pool finds them
			// as available items.
			for (int i = 0; i < children; ++i) {
				var item = Child(poolObject, "Bullet" + i, i);
				item.AddComponent<GBGenericPooledItem>();
				item.SetActive(false);
			}
			// MaxCapacity and EmptyAction are set only after the pool component is added to the
			// object that already holds its children.
			var pool = poolObject.AddComponent<GBGenericObjectPool>();
			pool.MaxCapacity = maxCapacity;
			pool.EmptyAction = emptyAction;
			return pool;
		}

		[Fact]
		public void HandsOutItsChildrenThenClonesTheFirstUpToMaxCapacity()
		{
			var pool = Pool(3, 5, GBPoolEmptyAction.ReturnNull);
			for (int i = 0; i < 3; ++i) {
				var item = pool.CheckoutPooledItem();
				Assert.Equal("Bullet" + i, item.gameObject.name);
				Assert.True(item.gameObject.activeSelf);
			}
			// With all three children out, the pool clones Bullet0, so Unity names each copy
			// Bullet0(Clone), and parents the copy under the pool.
			for (int i = 3; i < 5; ++i) {
				var clone = pool.CheckoutPooledItem();
				Assert.Equal("Bullet0(Clone)", clone.gameObject.name);
				Assert.Same(pool.transform, clone.transform.parent);
				Assert.True(clone.gameObject.activeSelf);
			}
			// Five items reach MaxCapacity, so under ReturnNull the sixth checkout gives null.
			Assert.Equal(5, pool.SourceCount);
			Assert.Null(pool.CheckoutPooledItem());

			// ResetPool brings back all five items deactivated and keeps the clones as children.
			pool.ResetPool();
			Assert.Equal(5, pool.PoolCount);
			Assert.Equal(5, pool.transform.childCount);
			for (int i = 0; i < 5; ++i) {
				Assert.False(pool.transform.GetChild(i).gameObject.activeSelf);
			}
		}

		[Fact]
		public void ErrorActionThrowsWithThePoolsDeepName()
		{
			var pool = Pool(1, 1, GBPoolEmptyAction.Error);
			pool.CheckoutPooledItem();
			// With its only item out, Error throws a plain Exception naming the pool by its path
			// from the root, Pools/Bullets.
			var e = Assert.Throws<Exception>(() => pool.CheckoutPooledItem());
			Assert.Equal("Empty Pool=Pools/Bullets", e.Message);
		}

		[Fact]
		public void RecycleHandsBackTheOldestItemCheckedOutAgain()
		{
			var pool = Pool(2, 2, GBPoolEmptyAction.Recycle);
			var first = pool.CheckoutPooledItem();
			var second = pool.CheckoutPooledItem();

			// With both items out, Recycle takes back the one checked out first, reactivates it
			// and marks it as not pooled.
			var recycled = pool.CheckoutPooledItem();
			Assert.Same(first, recycled);
			Assert.True(recycled.gameObject.activeSelf);
			Assert.False(recycled.IsPooled());
			// The recycled item is in use again, so the next one recycled is the second.
			Assert.Same(second, pool.CheckoutPooledItem());
		}

		[Fact]
		public void StartFillsThePoolUpToMinCapacity()
		{
			var pool = Pool(1, 10, GBPoolEmptyAction.ReturnNull);
			// Set before the first frame so that start-up sees it: one child plus two clones gives
			// 3, all left inactive in the pool.
			pool.MinCapacity = 3;
			Frames(1);
			Assert.Equal(3, pool.SourceCount);
			Assert.Equal(3, pool.PoolCount);
			Assert.False(pool.transform.GetChild(2).gameObject.activeSelf);
		}
	}
}
