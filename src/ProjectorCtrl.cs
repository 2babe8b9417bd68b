/*
 * Each frame puts this object at the offset it had from the target at Start and points it straight
 * down.
 */
using UnityEngine;

public class ProjectorCtrl : MonoBehaviour {
	[SerializeField]
	Transform target;
	Vector3 startOffset;

	void Start()
	{
		startOffset = this.target.position - this.transform.position;
	}
	void Update()
	{
		this.transform.position = this.target.position - startOffset;
		this.transform.forward = Vector3.down;
	}
}
