using UnityEngine;

namespace Rentavel
{
	/// <summary>
	/// Component with one live instance in the scene; an IGBAutoCreateSingleton is created when there is none.
	/// </summary>
	public class GBSingletonMonoBehaviour<T> : GBMonoBehaviour where T : MonoBehaviour
	{
		private static T instance;

		public static T Instance {
			get {
				if (instance == null) {
					var found = FindObjectsOfType<T>();
					if (found.Length > 0) {
						instance = found[0];
					} else if (typeof(IGBAutoCreateSingleton).IsAssignableFrom(typeof(T))) {
						var obj = new GameObject(typeof(T).Name);
						instance = obj.AddComponent<T>();
						var settings = (IGBAutoCreateSingleton)instance;
						obj.name = settings.SingletonName();
						obj.hideFlags = settings.SingletonHideFlags();
						if (settings.DontDestroyOnLoad()) {
							UnityEngine.Object.DontDestroyOnLoad(obj);
						}
					}
				}
				return instance;
			}
		}
	}
}
