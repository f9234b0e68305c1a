/*
 * Concrete pool of GBGenericPooledItem objects, with all behavior inherited from GBPool.
 */
using UnityEngine;

namespace Rentavel
{
	public class GBGenericObjectPool : GBPool<GBGenericPooledItem>
	{
	}
}
