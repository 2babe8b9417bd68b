/*
 * Keeps the camera trailing the player and adds optional sway. Assigning settings stores the
 * shared CameraSettings and runs Assemble, and it must happen before CameraDistance or FixedUpdate
 * run, since both read that object. FixedUpdate eases x toward a fixed distance and eases y and z
 * toward the player's Location plus Offset. It then applies noise-driven rotation according to the
 * camera mode. OnEnable and OnDisable keep the static playerCamera pointing at the enabled
 * instance.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {
	public static CameraFollow playerCamera;

	public enum CameraXPosition{close,normal,far}

	CameraSettings cameraSettings;

	private float xTargetPosition;
	private Vector3 pos;
	private Vector3 newPos;

	private CameraXPosition cameraXPosition = CameraXPosition.normal;

	[Range(-1f,1f),SerializeField] float m_TrackingBias;
	[SerializeField] float m_SwaySpeed = 0.5f;
	[SerializeField] float m_BaseSwayAmount = 0.5f;
	[SerializeField] float m_TrackingSwayAmount = 0.5f;
	Vector3 m_FollowVelocity;

	//біндинг камерсеттінгсів
	public CameraSettings settings{set{cameraSettings = value; Assemble();}}
	//changing eye of camera fluse betwin both
	//using only distance
	public CameraXPosition CameraDistance{get{return cameraXPosition;}set{
			// Each enum value maps to one of three distances in the settings; FixedUpdate then
			// eases x toward it rather than jumping.
			switch(value){
			case CameraXPosition.close:
				xTargetPosition = cameraSettings.CloseDistance;
				break;
			case CameraXPosition.normal:
				xTargetPosition = cameraSettings.NormalDistance;
				break;
			case CameraXPosition.far:
				xTargetPosition = cameraSettings.FarDistance;
				break;

			}

			cameraXPosition = value;
		}}

	void OnEnable(){playerCamera = this;}
	void OnDisable(){playerCamera = null;}

	//setting normal dist
	public void Assemble(){
		// Resets the x target to the normal distance whenever new settings are bound.
		xTargetPosition = cameraSettings.NormalDistance;
	}

	//calculating offset
	public void CalculateOffset(Transform offsetTarget){
		// Writes the camera-minus-target vector into the shared settings, so FixedUpdate keeps
		// this spacing on y and z.
		cameraSettings.Offset = transform.position - offsetTarget.position;
	}

	//animation of switch
	void FixedUpdate(){
		//оновлений стан камери
		pos = transform.position;
		//ось до яких позицій ми прямуємо
		newPos = PlayerController.playerController.GetPlayer.Location + cameraSettings.Offset;
		//так як кермоване по дистанції
		//просто в неї є свій параметр
		pos.x = Mathf.Lerp(pos.x,xTargetPosition,cameraSettings.DistanceSpeed*Time.deltaTime);
		//по вертикалі
		pos.y = Mathf.Lerp(pos.y,newPos.y,cameraSettings.vertSpeed*Time.deltaTime);
		//по бокам
		pos.z = Mathf.Lerp(pos.z,newPos.z,cameraSettings.sideSpeed*Time.deltaTime);

		//оновлення стану
		transform.position = pos;

		// Handheld zeroes rotation each step and adds fresh sway, so the tilt never builds up.
		// Steadycam adds sway on top of the last rotation and is then eased back below.
		if ((cameraSettings.m_cameraMode == CameraSettings.CameraMode.handheld)
			|| (cameraSettings.m_cameraMode == CameraSettings.CameraMode.steadycam)) {
			// Handheld sway starts from level each step; steadycam eases back below.
			if (cameraSettings.m_cameraMode == CameraSettings.CameraMode.handheld)
				transform.localRotation = Quaternion.identity;
			// Both samples use one time axis, offset by 100, so they give two unrelated values
			// roughly within -0.5 to 0.5 before scaling.
			var bias = Mathf.PerlinNoise (0, Time.time * m_SwaySpeed) - 0.5f;
			var tiltBias = Mathf.PerlinNoise (0, Time.time * m_SwaySpeed + 100) - 0.5f;

			bias *= m_BaseSwayAmount;
			tiltBias *= m_BaseSwayAmount;

			var tbias = Mathf.PerlinNoise (0, Time.time * m_SwaySpeed) - 0.5f + m_TrackingBias;
			var ttiltBias = Mathf.PerlinNoise (0, Time.time * m_SwaySpeed + 100) - 0.5f + m_TrackingBias;

			tbias *= -m_TrackingSwayAmount * m_FollowVelocity.x;
			ttiltBias *= m_TrackingSwayAmount * m_FollowVelocity.y;

			transform.Rotate (bias + tbias, tiltBias+ ttiltBias, 0, Space.Self);
		}

		// Stable and steadycam Slerp toward level at 2*deltaTime per step; with a 0.02 s step,
		// that closes about 4% of the remaining angle.
		if (cameraSettings.m_cameraMode != CameraSettings.CameraMode.handheld) {
			transform.localRotation = Quaternion.Slerp (transform.localRotation, Quaternion.identity, 2 * Time.deltaTime);
		}
	}
}

[System.Serializable]
public class CameraSettings{
	public float DistanceSpeed = 0.5f;
	public float CloseDistance = 12f;
	public float NormalDistance = 15f;
	public float FarDistance = 20f;
	public Transform target;

	public float sideSpeed;
	public float vertSpeed;
	
	/// <summary>
	/// Chosen per settings instance and read each FixedUpdate to select sway behaviour.
	/// </summary>
	public CameraMode m_cameraMode;
	public enum CameraMode{stable,steadycam,handheld}
	
	public Vector3	 Offset; //偏移

	float xTargetPosition;
	private Vector3 pos;
	private Vector3 newPos;

}
