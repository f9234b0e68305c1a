/*
 * A spawn that activates every child GBSpawn found under it with the same wave, and stays active
 * while any child is active. Its own logic waits until all children are inactive, then deactivates
 * itself and them. Pause and resume are passed on to each child.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace Rentavel
{
	public class GBSpawnGroup : GBSpawn
	{
		protected List<GBSpawn> Children;
		
		protected override void Awake ()
		{
			base.Awake ();
			Children = new List<GBSpawn>();
		}
		public override bool Active {
			get {
				// Even after its own wave is cleared, the group still counts as active while any
				// child is.
				return !AllChildrenInactive() || base.Active;
			}
		}
		protected bool AllChildrenInactive () {
			for(int i = Children.Count - 1; i >= 0; --i) {
				if(Children[i].Active) {
					return false;
				}
			}
			return true;
		}
		
		public override void PauseSpawn ()
		{
			base.PauseSpawn ();
			for(int i = 0; i < Children.Count; ++i) {
				Children[i].PauseSpawn();
			}
		}
		public override void ResumeSpawn ()
		{
			base.ResumeSpawn ();
			for(int i = 0; i < Children.Count; ++i) {
				Children[i].ResumeSpawn();
			}
		}
		public override void ActivateSpawn (GBSpawnPoint point, GBSpawnWave wave)
		{
			base.ActivateSpawn (point, wave);
			// Children are rediscovered on each activation, so the list reflects the current
			// hierarchy.
			Children.Clear();
			this.gameObject.ProcessChildComponents<GBSpawn>((GBSpawn p) => {
				Children.Add(p);
			});
			for(int i = 0; i < Children.Count; ++i) {
				Children[i].InGroup = true;
				Children[i].gameObject.SetActive(true);
				// Children get no spawn point, so each keeps its restored local transform relative
				// to the group.
				Children[i].ActivateSpawn(null, wave);
			}
		}
		public override void DeactivateSpawn ()
		{
			base.DeactivateSpawn ();
			for(int i = 0; i < Children.Count; ++i) {
				Children[i].DeactivateSpawn();
			}
			Children.Clear();
		}
		
		public override IEnumerator UpdateSpawn ()
		{
			while(AllChildrenInactive() == false) {
				yield return GBYieldInstructions.ContinueUpdate;
			}
			DeactivateSpawn();
		}
	}
}
