/*
 * Pool of GBSpawn objects, using GBPool's checkout, refill and recycling unchanged.
 */
using UnityEngine;

namespace Rentavel
{	
	public class GBSpawnPool : GBPool<GBSpawn>
	{	
	}
}
