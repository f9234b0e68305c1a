/*
 * Base class for a pooled spawned object whose behavior runs as a coroutine. ActivateSpawn
 * restores the transform captured on first init, optionally moves it to a spawn point, registers
 * with the wave and starts UpdateSpawn through the logic controller. Deactivation hides the
 * object, unregisters it from its wave and stops the coroutine. A spawn counts as active while it
 * has a wave and as pooled otherwise.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;

namespace Rentavel
{
	public abstract class GBSpawn : GBMessageReceiver, IGBPooledItem
	{
		//Spawn status
		public virtual bool Active { get { return Wave != null; } }
		public bool InGroup { get; internal set; }
		private GBCoroutine Runner; //used for pausing and resuming.
		
		private GBSpawnWave Wave;
		
		//Logic Controller
		private IGBCoroutineController _logicController;
		public IGBCoroutineController LogicController {
			// With no controller set, this falls back to the wave's controller, so it then needs
			// an active wave.
			get { return _logicController == null ? Wave.Controller : _logicController; }
			protected set { this._logicController = value; }
		}
		
		public bool Paused {
			get {
				// A spawn with no running logic counts as paused.
				return Runner == null || Runner.Paused ();
			}
		}
		
		public bool DisablePause{ get; set; }
		
		private Vector3 originalScale;
		private Vector3 originalPos;
		private Quaternion originalRot;
		
		protected virtual void Awake ()
		{
			TryInit();
		}
		
		private bool didInit = false;
		
		/// <summary>
		/// Captured once, so the local transform from the first Awake or activation is restored on
		/// every later activation.
		/// </summary>
		private void TryInit ()
		{
			if(didInit == false) {
				didInit = true;
				originalScale = base.gameObject.transform.localScale;
				originalPos = base.gameObject.transform.localPosition;
				originalRot = base.gameObject.transform.localRotation;
			}
		}
		
		public virtual void PauseSpawn ()
		{
			if(Runner != null) {
				if(DisablePause == false) {
					Runner.Pause();
				}
			}
		}
		
		public virtual void ResumeSpawn ()
		{
			if(Runner != null) {
				if(DisablePause == false) {
					Runner.Resume();
				}
			}
		}
		
		public virtual void ActivateSpawn (GBSpawnPoint point, GBSpawnWave wave)
		{
			TryInit();
			base.gameObject.transform.localScale = originalScale;
			base.gameObject.transform.localPosition = originalPos;
			base.gameObject.transform.localRotation = originalRot;
			if(point != null) {
				point.SetTransform(base.gameObject);
			}
			this.Wave = wave;
			this.Wave.AddActiveSpawn(this);
			SwitchSpawnLogic(UpdateSpawn);
		}
		
		public virtual void DeactivateSpawn ()
		{
			p_DeactivateSpawn(true);
		}
		
		/// <summary>
		/// Stops any running logic first, so a spawn runs one coroutine at a time.
		/// </summary>
		public void SwitchSpawnLogic(Func<IEnumerator> action) {
			if (Runner != null)
				Runner.Stop();
			Runner = new GBCoroutine(action, "Enemy " + gameObject.DeepName());
			LogicController.StartCoroutine(Runner, GBCoroutineStartCycle.Update);
		}
		
		internal void p_DeactivateSpawn (bool removeFromWave)
		{
			base.gameObject.SetActive(false);
			
			if(Wave != null) {
				if(removeFromWave) {
					Wave.RemoveActiveSpawn(this);
				}
				// Clearing the wave makes Active false, which is what IsPooled reports.
				Wave = null;
			}
			if(Runner != null) {
				Runner.Stop();
				Runner = null;
			}
		}
		
		public abstract IEnumerator UpdateSpawn ();
		
		public void CheckoutFromPool ()
		{
			// Re-enables a 2D collider, if any, before the object is shown again.
			if(this.collider2D != null ) {
				this.collider2D.enabled = true;
			}
			base.gameObject.SetActive(true);
		}
		
		public void ReturnToPool ()
		{
			this.DeactivateSpawn();
		}
		
		public bool IsPooled ()
		{
			return Active == false;
		}
	}
}
