/*
 * Moves this object with the mouse and reports to VRInputModule its position, the trigger it
 * touches and left clicks on that trigger.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
	[AddComponentMenu("UI/Extensions/VR Cursor")]
	public class VRCursor : MonoBehaviour
	{
		public float xSens;
		public float ySens;

		private Collider currentCollider;
		void Update()
		{
			// Screen pixels are scaled per axis and y is lowered by 1: mouse (800, 600) with both
			// sensitivities 0.01 gives (8, 5, z).
			this.transform.position = new Vector3(Input.mousePosition.x * xSens, (Input.mousePosition.y * ySens) - 1, transform.position.z);
			VRInputModule.cursorPosition = this.transform.position;

			if (Input.GetMouseButtonDown(0) && currentCollider)
			{
				VRInputModule.PointerSubmit(currentCollider.gameObject);
			}
		}

		void OnTriggerEnter(Collider other)
		{
			VRInputModule.PointerEnter(other.gameObject);
			currentCollider = other;
		}

		void OnTriggerExit(Collider other)
		{
			VRInputModule.PointerExit(other.gameObject);
			// Only the last collider entered is tracked, and any exit clears it.
			currentCollider = null;
		}
	}
}
