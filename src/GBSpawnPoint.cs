/*
 * Marker whose transform is copied onto spawned objects; its own visuals are hidden at play start
 * when HideVisualsDuringPlayback is set.
 */
using UnityEngine;

namespace Rentavel
{
	public class GBSpawnPoint : GBMonoBehaviour
	{
		public bool HideVisualsDuringPlayback = true;
		void Start() {
			if(HideVisualsDuringPlayback) {
				gameObject.SetActive(false, GBActiveScopeFlags.Children, false);
				if(this.renderer != null) {
					this.renderer.enabled = false;
				}
			}
		}

		/// <summary>
		/// includeZ chooses between SetPosition and SetPositionXY, and rotation is copied in both
		/// cases.
		/// </summary>
		public void SetTransform(GameObject obj, bool includeZ = false)
		{
			if(includeZ) {
				obj.transform.SetPosition(this.transform.position, Space.World);
			} else {
				obj.transform.SetPositionXY(this.transform.position, Space.World);
			}
			obj.transform.rotation = this.transform.rotation;
		}
	}
}
