using UnityEngine;

public class LookAtMove : MonoBehaviour
{

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{

		// The plane passes through the object with its normal along world X, so the cursor ray is
		// projected onto the object's YZ plane.
		Plane playerPlane = new Plane( Vector3.right, transform.position );
 
   // Generate a ray from the cursor position
   Ray ray = Camera.main.ScreenPointToRay( Input.mousePosition );
 
   // Determine the point where the cursor ray intersects the plane.
   // This will be the point that the object must look towards to be looking at the mouse.
   // Raycasting to a Plane object only gives us a distance, so we'll have to take the distance,
   //   then find the point along that ray that meets that distance.  This will be the point
   //   to look at.
   float hitdist = 0.0f;
   // If the ray is parallel to the plane, Raycast will return false.
   if (playerPlane.Raycast (ray, out hitdist)) {
       // Get the point along the ray that hits the calculated distance.
       Vector3 targetPoint = ray.GetPoint(hitdist);
 
       // Determine the target rotation.  This is the rotation if the transform looks at the target point.
       Quaternion targetRotation = Quaternion.LookRotation(targetPoint - transform.position);
       // Only the pitch (x) is taken from the look rotation. Yaw and roll keep their current
       // values, so the object tilts only up and down toward the cursor.
       var eulerTarget = targetRotation.eulerAngles;
        eulerTarget.y = transform.eulerAngles.y;
        eulerTarget.z = transform.eulerAngles.z;
 
       // Rotate towards the target point.
       transform.eulerAngles = eulerTarget;
   }
	}
}
