/*
 * Plain serializable per-wheel settings, not a component, so its owner calls Build and then
 * ApplyLocalPositionToVisuals to copy a wheel's pose onto a spring bone and a visual mesh. The
 * pose comes from a WheelCollider or from a Rigidbody, chosen by wheelType, while grounding,
 * brake, location and rpm always come from the WheelCollider. Build must run first when
 * lockWheelLocalPosition is set.
 */
using UnityEngine;

[System.Serializable]
public class WheelInfo
{
    private enum WheelTypes
    {
        wheelcolldier,
        rigidbody
    }
    [SerializeField]
    private WheelCollider Wheel;
	[SerializeField]
	private Rigidbody rb_Wheel;
	[SerializeField]
	private WheelTypes wheelType;
    [SerializeField]
    public Transform SpringBone;
    [SerializeField]
    public Transform VisualWheel;
    [SerializeField]
    private bool ApplyPositionToVisual;
    [SerializeField]
    private bool ApplyRotationToVisual;

    [SerializeField]
    private bool usePartcleSystem;
    [SerializeField]
    private ParticleSystem dustCloud_PS;

	[SerializeField]
	private bool lockWheelLocalPosition;
	private Vector3 basePosition;
	
	public bool enabled
	{ 
		set 
		{ 
			if (wheelType == WheelTypes.wheelcolldier)
			{
				Wheel.enabled = value;
				return;
			}
			Wheel.enabled = value;
		}
	}
	
	public Vector3 Location
	{ get { return Wheel.transform.position; } }

	public float SetTorque
	{ 
		set 
		{
		} 
	}
	public float SetBrake
	{ 
		set 
		{
			Wheel.brakeTorque = value;
		} 
	}

	public bool isGrounded
	{
		get
		{
				return Wheel.isGrounded;
		}
	}
	
	public void Build()
	{
		// Stores the collider's local position as the value restored on each update when locked;
		// without this call it stays the zero vector.
		basePosition = Wheel.transform.localPosition;
	}
	
	public void ApplyLocalPositionToVisuals()
	{
		Vector3 position;
		Quaternion rotation;
		if (wheelType == WheelTypes.wheelcolldier)
		{
			Wheel.GetWorldPose(out position, out rotation);
		}
		else
		{
			position = rb_Wheel.position;
			rotation = rb_Wheel.rotation;
		}

        if (SpringBone != null)
        {
            SpringBone.position = position;
        }

        if (VisualWheel != null)
        {
            if (ApplyPositionToVisual)
            {
                VisualWheel.position = position;
            }
            if (ApplyRotationToVisual)
            {
                VisualWheel.rotation = rotation;
            }
        }

        // Dust plays only when enabled, grounded and spinning above 100 rpm.
        if(usePartcleSystem && dustCloud_PS != null && isGrounded && Wheel.rpm > 100) // Hard spins
        {
            dustCloud_PS.transform.forward = Vector3.back;
            dustCloud_PS.Play();
        }

        if (lockWheelLocalPosition)
        {
            // Applied after the pose is read, so the visuals use the pose from before the reset.
            Wheel.transform.localPosition = basePosition;
        }
    }
}
