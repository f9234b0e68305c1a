using System;
using System.IO;
using UnityEngine;
using Xunit;

// The scene, the stand-ins' settings and the singletons are static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Rentavel.Tests
{
	/// <summary>
	/// Each test starts on an empty scene, with the stand-ins at their defaults.
	/// </summary>
	public abstract class TestScene
	{
		protected TestScene()
		{
			StandIn.Reset();
			GameCircleStandIn.Reset();
			AmazonStoreStandIn.Reset();
		}

		protected static GameObject Child(GameObject parent, string name, float x = 0, float y = 0, float z = 0)
		{
			var obj = new GameObject(name);
			obj.transform.parent = parent == null ? null : parent.transform;
			obj.transform.localPosition = new Vector3(x, y, z);
			return obj;
		}

		protected static void Frames(int count)
		{
			for (int i = 0; i < count; ++i) {
				StandIn.PlayFrame();
			}
		}

		protected static void AssertAt(float x, float y, float z, Vector3 v)
		{
			Assert.Equal(x, v.x, 3);
			Assert.Equal(y, v.y, 3);
			Assert.Equal(z, v.z, 3);
		}

		/// <summary>
		/// What the engine's log got while the action ran.
		/// </summary>
		protected static string LogOf(Action action)
		{
			var saved = Console.Out;
			var log = new StringWriter();
			Console.SetOut(log);
			try {
				action();
			} finally {
				Console.SetOut(saved);
			}
			return log.ToString();
		}
	}
}
