using UnityEngine;

public class SpinObject : MonoBehaviour 
{
	[SerializeField]
	private Vector3 direction;
	[SerializeField]
	private float speed;
	
	// Update is called once per frame
	void Update () 
	{
		// Degrees per second per axis: direction (0,1,0) with speed 90 turns a quarter per second.
		transform.Rotate( direction * speed * Time.deltaTime);
	}
}
