using UnityEngine;

namespace Rentavel
{
	/// <summary>
	/// Base of components that take messages, such as spawns.
	/// </summary>
	public class GBMessageReceiver : GBMonoBehaviour
	{
	}
}
