/*
 * Pooled item whose pool state is just its GameObject's active flag: active means checked out,
 * inactive means pooled.
 */
using UnityEngine;

namespace Rentavel
{
	public class GBGenericPooledItem : GBMonoBehaviour, IGBPooledItem
	{
		public void CheckoutFromPool()
		{
			gameObject.SetActive(true);
		}
		
		public void ReturnToPool()
		{
			gameObject.SetActive(false);
		}
		
		public bool IsPooled()
		{
			return gameObject.activeSelf == false;
		}
	}
}
