/*
 * Runs a timed speed burst for a bicycle as a coroutine. Shift counts a single Timer down from
 * Length plus AccelerationTime. While Timer is above AccelerationTime it raises the bike's
 * LimitSpeed toward MaxSpeed and tilts the bike toward RotationLimit. After that it eases the
 * limit back down until it falls to DefaultMaxSpeed, then ends the loop and resets the bike state.
 * BrakeShiftSmoothly zeroes Timer from outside, which moves a running loop straight into the
 * wind-down phase and stops the tilt. InUse reports whether that loop is still running.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BikeShift
{
    [SerializeField]
    float shiftRotationLimit = -35;
    [SerializeField]
    float shiftAccelerationTime = 3;
    [SerializeField]
    float shiftLength = 10;
    [SerializeField]
    float shiftAngularSpeed = 2;
    [SerializeField]
    float shiftLoseSpeed = 2;
    [SerializeField]
    float maxShiftSpeed = 350;
    [SerializeField]
    Vector3 shiftCenterOfMass;
    [SerializeField]
    TrailRenderer windTrail;

    float shiftTimer = 0;

    bool isUsingShift;
    bool rotate;

    public float RotationLimit
    {
        get
        {
            return shiftRotationLimit;
        }
    }

    public float AccelerationTime
    {
        get
        {
            return shiftAccelerationTime;
        }
    }

    public float AngularSpeed
    {
        get
        {
            return shiftAngularSpeed;
        }
    }

    public float LoseSpeed
    {
        get
        {
            return shiftLoseSpeed;
        }
    }

    public float Length
    {
        get
        {
            return shiftLength;
        }
    }

    public float Timer
    {
        get
        {
            return this.shiftTimer;
        }
        private set
        {
            shiftTimer = value;
        }
    }
	
    public Vector3 CenterOfMass
    {
        get
        {
            return shiftCenterOfMass;
        }
    }

    public float MaxSpeed
    {
        get
        {
            return maxShiftSpeed;
        }
    }

    public void BrakeShiftSmoothly()
    {
        Timer = 0;
        rotate = false;
    }

    public bool InUse
    {
        get
        {
            return isUsingShift;
        }
    }

    public IEnumerator Shift(BasicBicycle bicycle, Rigidbody rb)
    {
        // With the defaults this is 10 + 3 = 13 seconds: the first 10 boost the speed, and the
        // last 3 (Timer <= 3) wind it down.
        Timer = shiftLength + shiftAccelerationTime;
        isUsingShift = true;
        rotate = true;
        windTrail.enabled = true;
        windTrail.time = 0;
        // The loop ends only through the else branch, which needs Timer at or below
        // AccelerationTime and LimitSpeed no longer above DefaultMaxSpeed.
        while (isUsingShift)
        {
            if (Timer > shiftAccelerationTime)
            {
                windTrail.time = Mathf.Lerp(windTrail.time, 2, Time.deltaTime);
                bicycle.LimitSpeed = Mathf.Lerp(bicycle.LimitSpeed, MaxSpeed, Time.deltaTime);
            }
            else if (Timer <= shiftAccelerationTime && bicycle.LimitSpeed > bicycle.DefaultMaxSpeed)
            {
                windTrail.time = Mathf.Lerp(windTrail.time, 0, shiftLoseSpeed * Time.deltaTime);
                // Aiming at half of DefaultMaxSpeed lets LimitSpeed actually cross
                // DefaultMaxSpeed, so the else branch can run and end the loop.
                bicycle.LimitSpeed = Mathf.Lerp(bicycle.LimitSpeed, bicycle.DefaultMaxSpeed / 2, shiftLoseSpeed * Time.deltaTime);
            }
            else
            {
                Timer = 0;
                isUsingShift = false;
                // A bike that is crouching keeps that state; any other state is cleared to None
                // when the shift ends.
                if (bicycle.BikeState != BasicBicycle.BikeStates.Crouching)
                {
                    bicycle.BikeState = BasicBicycle.BikeStates.None;
                }
            }
            if (rotate)
            {
                Vector3 rot = bicycle.transform.eulerAngles;
                // LerpAngle handles the 0–360 wrap of eulerAngles.x, so easing toward -35 takes
                // the short way instead of spinning through 325 degrees.
                rot.x = Mathf.LerpAngle(rot.x, RotationLimit, AngularSpeed * Time.deltaTime);
                bicycle.transform.eulerAngles = rot;
            }
            Timer -= Time.deltaTime;
            // Each pass is one frame, so Timer and the Lerp factors work in seconds of
            // Time.deltaTime.
            yield return new WaitForEndOfFrame();
        }
        // The trail is switched off only after the loop ends, whichever way it ended.
        windTrail.enabled = false;
    }
}
