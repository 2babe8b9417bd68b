/*
 * Orbits the object while the left button is held. Horizontal drag feeds a clamped value that the
 * yaw rate eases toward, and the rate eases back to zero on release. Vertical drag tilts the
 * forward direction between level and slightly downward.
 */
using UnityEngine;

public class MouseOrbit : MonoBehaviour
{
	private float mouseX = 0;
	private float mouseXDelta = 0;
	private float mouseXLastPosition = 0;
	private float xAngVel = 0;
	
	private float mouseY = 0;
	private float mouseYDelta = 0;
	private float mouseYLastPosition = 0;
	private float yAngVel = 0;
	
	[SerializeField]
	private float xSensivity = 0.7f;
	[SerializeField]
	private float ySensivity = 0.7f;

	private void Update () 
	{
	
		if(Input.GetMouseButton(0))
		{
			// Positions are kept from the last held frame, so the first frame of a new drag
			// measures from where the previous one ended.
			mouseXDelta = Input.mousePosition.x - Screen.width/2 - mouseXLastPosition;		
			mouseX += mouseXDelta * xSensivity;
			mouseX = Mathf.Clamp(mouseX, -1,1);
			xAngVel = Mathf.Lerp(xAngVel, mouseX,2*Time.deltaTime);
			mouseXLastPosition = Input.mousePosition.x - Screen.width/2;
			
			

			
			mouseYDelta = Input.mousePosition.y - Screen.height/2 - mouseYLastPosition;		
			mouseY += mouseYDelta;
			mouseY = Mathf.Clamp(mouseY, -1,1);
			yAngVel = Mathf.Lerp(yAngVel, mouseY,2*Time.deltaTime);
			mouseYLastPosition = Input.mousePosition.y - Screen.height/2;
		}
		else
		{
			xAngVel = Mathf.Lerp(xAngVel, 0,2*Time.deltaTime);
		}
		
		// xAngVel, between -1 and 1, is the number of degrees turned each frame.
		transform.Rotate(Vector3.up, xAngVel, Space.World);
		
		
		
		
		Vector3 z = transform.forward;
		z.y = Mathf.Lerp(z.y, mouseY, ySensivity*Time.deltaTime);
		// Forward's y is kept between -0.35 and 0, so the view never tilts upward.
		z.y = Mathf.Clamp(z.y, -0.35f, 0);
		transform.forward = z;
		

		
	}
}
