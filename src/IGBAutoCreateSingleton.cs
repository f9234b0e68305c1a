using UnityEngine;

namespace Rentavel
{
	/// <summary>
	/// A singleton component that is created on first use when the scene has none.
	/// </summary>
	public interface IGBAutoCreateSingleton
	{
		string SingletonName();
		HideFlags SingletonHideFlags();
		bool DontDestroyOnLoad();
	}
}
