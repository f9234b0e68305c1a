using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rentavel
{
	/// <summary>
	/// Helpers on the engine's types and on collections.
	/// </summary>
	public static class GBExtensions
	{
		/// <summary>
		/// Each T on each direct child, active or not, in child order; never the object's own.
		/// </summary>
		public static void ProcessChildComponents<T>(this GameObject obj, Action<T> processor) where T : class
		{
			for (int i = 0; i < obj.transform.childCount; ++i) {
				foreach (var c in obj.transform.GetChild(i).gameObject.GetComponents<T>()) {
					processor(c);
				}
			}
		}

		/// <summary>
		/// The names from the root down, joined by '/'.
		/// </summary>
		public static string DeepName(this GameObject obj)
		{
			var parent = obj.transform.parent;
			return parent == null ? obj.name : parent.gameObject.DeepName() + "/" + obj.name;
		}

		public static void SetActive(this GameObject obj, bool active, GBActiveScopeFlags scope, bool recursive)
		{
			if ((scope & GBActiveScopeFlags.Children) != 0) {
				for (int i = 0; i < obj.transform.childCount; ++i) {
					var child = obj.transform.GetChild(i).gameObject;
					child.SetActive(active);
					if (recursive) {
						child.SetActive(active, scope, true);
					}
				}
			}
		}

		/// <summary>
		/// Shuffles in place.
		/// </summary>
		public static void Shuffle<T>(this IList<T> list)
		{
			for (int i = list.Count - 1; i > 0; --i) {
				int j = UnityEngine.Random.Range(0, i + 1);
				T tmp = list[i];
				list[i] = list[j];
				list[j] = tmp;
			}
		}

		public static V Get<K, V>(this IDictionary<K, V> dictionary, K key, V fallback)
		{
			V value;
			return dictionary.TryGetValue(key, out value) ? value : fallback;
		}

		public static void SetPosition(this Transform transform, Vector3 position, Space space)
		{
			if (space == Space.World) {
				transform.position = position;
			} else {
				transform.localPosition = position;
			}
		}

		/// <summary>
		/// Sets x and y and keeps the transform's own z.
		/// </summary>
		public static void SetPositionXY(this Transform transform, Vector3 position, Space space)
		{
			var z = space == Space.World ? transform.position.z : transform.localPosition.z;
			transform.SetPosition(new Vector3(position.x, position.y, z), space);
		}

		/// <summary>
		/// Sets the rotation from Euler angles.
		/// </summary>
		public static void SetRotation(this Transform transform, Vector3 eulerAngles, Space space)
		{
			if (space == Space.World) {
				transform.rotation = Quaternion.Euler(eulerAngles);
			} else {
				transform.localRotation = Quaternion.Euler(eulerAngles);
			}
		}
	}
}
