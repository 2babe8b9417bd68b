/*
 * Turns the transform toward the mouse cursor projected onto a plane through the hand, clamps the
 * result and copies it to a target bone. ResetRotation restores the angles recorded in Start.
 */
using UnityEngine;

public class HandCtrl : MonoBehaviour {
	[SerializeField] private Vector3 planeDirection;
	private Vector3 startRotation;

	[SerializeField] private Transform targetBone;

	private bool move;

	public bool Move {
		get {
			return move;
		}
		set {
			move = value;
		}
	}

	private void Start () {
		startRotation = transform.eulerAngles;
	}

	public void UpdateHand () {
		Plane pla = new Plane ( planeDirection, transform.position );
		Ray ray = Camera.main.ScreenPointToRay ( Input.mousePosition );
		float rayWeight = 0;

		if ( pla.Raycast ( ray, out rayWeight ) ) {
			Vector3 mPos = ray.GetPoint ( rayWeight );

			Vector3 final = Quaternion.LookRotation ( mPos - transform.position ).eulerAngles;
			// Keeping y and z means only the x angle comes from the look rotation.
			final.y = transform.eulerAngles.y;
			final.z = transform.eulerAngles.z;

			transform.eulerAngles = final;
			transform.ClampRotation ( 90 );

			targetBone.eulerAngles = transform.eulerAngles;
		}
	}

	public void ResetRotation () {
		transform.eulerAngles = startRotation;
	}

}
