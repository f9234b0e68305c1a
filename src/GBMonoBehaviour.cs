using UnityEngine;

namespace Rentavel
{
	/// <summary>
	/// Base of the project's components.
	/// </summary>
	public class GBMonoBehaviour : MonoBehaviour
	{
	}
}
