/*
 * Abstract source of spawn points that subclasses cycle through. Random and Reverse are serialized
 * flags that each subclass applies to its own ordering.
 */
using UnityEngine;

namespace Rentavel
{
	public abstract class GBSpawnPointPool : GBMonoBehaviour
	{
		public abstract int Count{ get; }
		public abstract void ResetPool();
		public abstract GBSpawnPoint GetNextPoint();
		public abstract void SkipPoints(int count);
		
		[SerializeField]
		private bool _Random = false;
		public bool Random {
			get {
				return _Random;
			}
			set {
				_Random = value;
			}
		}
		
		[SerializeField]
		private bool _Reverse = false;
		public bool Reverse {
			get {
				return _Reverse;
			}
			set {
				_Reverse = value;
			}
		}
	}
}
