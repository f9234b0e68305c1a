using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rentavel
{
	/// <summary>
	/// Pool seeded from its children and grown by cloning the first source item up to MaxCapacity;
	/// when empty it recycles the oldest checked-out item, returns null or throws, as EmptyAction
	/// sets.
	/// </summary>
	public class GBPool<T> : GBMonoBehaviour where T : GBMonoBehaviour, IGBPooledItem
	{
		public bool EnforceLimits = true;
		public int MinCapacity;
		public int MaxCapacity = 1000;
		public bool Random;
		public GBPoolEmptyAction EmptyAction;
		private LinkedList<T> RecyclePool = new LinkedList<T>();           //linked list used for temporary storage of pooled items for recycling.
		private List<T> Source = new List<T>();                            //list used for retaining the source of all pooled objects.
		private List<T> Pool = new List<T>();                              //list used for storing temporary pool items.  (active pool items are not stored in this list)
		private int NextIdx = 0;                                           //next pool item index

		public int PoolCount {
			get {
				// Items before NextIdx are already handed out in this pass.
				var c = Pool.Count - NextIdx;
				return c <= 0 ? 0 : c;
			}
		}
		
		public int SourceCount {
			get {
				return Source.Count;
			}
		}

		void Start ()
		{
			// Init the object and fill it to the minimum capacity.
			TryInit();
			// Growth by cloning needs at least one child item; with no children and MinCapacity
			// above zero, AddClone fails on Source[0].
			while (EnforceLimits && Source.Count < MinCapacity) {
				AddClone();
			}
		}

		private bool didInit = false;

		void TryInit()
		{
			if (didInit == false) {
				didInit = true;
				// Look for components in the children, add them to the source and pool.
				base.gameObject.ProcessChildComponents<T>((T p) => {
					AddToSource(p);
				});
		
				// Reset the pool
				ResetPool ();	
			}
		}
		
		// Private method to add objects to the source. Nobody but this component should do this, so they
		// don't get to do it.
		private void AddToSource (T obj)
		{
			// Toggling inactive items on and back off runs their enable and disable handlers once,
			// so they start out in a reset state.
			if(!obj.gameObject.activeSelf) {
				//For checkin new objects into the source, the object must be active to make sure all components are reset.
				obj.gameObject.SetActive(true);
				obj.gameObject.SetActive(false);
			}
			Source.Add (obj);
		}

		void TryAddClone()
		{
			// Growth happens only while EnforceLimits is on and below MaxCapacity.
			if (EnforceLimits && Source.Count < MaxCapacity) {
				AddClone();
			}
		}

		void AddClone()
		{
			// Instantiate a new object of the type of the first object in the source and load it into
			// the source and the pool.
			var obj = Source[0];
			// Every clone copies Source[0], so the first child defines the template.
			var clone = Instantiate(obj, obj.transform.localPosition, obj.transform.localRotation) as T;
			clone.gameObject.transform.parent = obj.transform.parent;
			AddToSource(clone);
			Pool.Add(clone);

		}
		
		// ResetPool retrieves objects from the source and loads them into the pool for use
		// You can also call it to recycle the pooled objects.
		public void ResetPool()
		{
			// Call reset for all pooled objects.
			foreach (var obj in Source) {
				// ResetPool returns every item, including ones in use, so all of them are
				// available again afterwards.
				obj.ReturnToPool();
			}
			
			// Clear the recycle list and load the pool from the source.
			RecyclePool.Clear();
			RefillPool();
		}

		void RefillPool()
		{
			// Only items that report themselves pooled are listed, so items still in use are left
			// out.
			Pool.Clear();
			foreach (var obj in Source) {
				if(obj.IsPooled() == true) {
					Pool.Add(obj);
				}
			}
			
			if(Random) {
				Pool.Shuffle();
			}
			
			//the next index we want is now 0
			NextIdx = 0;
			
			// Scan the recycle list for objects that are no longer pooled
			var node = RecyclePool.First;
			while(node != null) {
				//Get the next node before being removed in case the remove destroys reference to the node.
				var next = node.Next;
				// Items already back in the pool are dropped from the recycle list, so it keeps
				// only items still checked out, oldest first.
				if(node.Value.IsPooled()) {
					RecyclePool.Remove(node);
				}
				node = next;
			}
		}
		
		public T CheckoutPooledItem ()
		{
			TryInit();
			//See if the pool is empty and ready to refill, or if we need to add an object to the source.
			if(PoolCount == 0) {
				//Attempt to refill the pool from the source.
				RefillPool ();
			}
			
			//If the refill failed, try add a new object.
			if(PoolCount == 0) {
				//This will only work if EnforceLimits is true, the source is below MaxCapacity and SourceCount != 0 
				TryAddClone ();
			}
			
			//If the pool (and its overflow) is still empty then do whatever EmptyAction is set to.
			if(PoolCount == 0 && EmptyAction != GBPoolEmptyAction.Recycle) {
				if(EmptyAction == GBPoolEmptyAction.Error) {
					throw new System.Exception("Empty Pool=" + gameObject.DeepName());
				} else {
					return null;
				}
			}
			
			//if we have a source object, us it, otherwise recycle the object in the recycle pool.
			T rValue;
			if(PoolCount > 0) {
				rValue = Pool[NextIdx++];
				rValue.CheckoutFromPool();
			} else {
				//Recycle Pool
				rValue = RecyclePool.First.Value;
				// The oldest checked-out item is taken back from its current user and handed out
				// again.
				rValue.ReturnToPool();
				rValue.CheckoutFromPool();
				RecyclePool.RemoveFirst();
			}
			
			// Push this object to the end of the recycle list for recycling later when it's not the first one.
			RecyclePool.AddLast(rValue);
			return rValue;
		}
	}
}
