/*
 * Holds three trick coroutines for a bicycle: a backflip and a frontflip that spin the rigidbody
 * about x, and a y-axis spin written straight onto the transform. Bike and BikeRigidbody must be
 * set before a trick is run, because the coroutines read bikeCtrl and rb. When a trick finishes,
 * it stores a fresh iterator in tricks and clears its flag in tricksState, so that entry can be
 * started again. GetRandomTrick returns a new iterator for any trick whose flag is still set, and
 * otherwise returns a random stored one.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BikeTricks 
{
    [SerializeField]
    float timeOffset = 0.3f;

    [SerializeField]
    float backFlipStopOffset = 0.2f;
    [SerializeField]
    float backFlipSpeed = 20;
    /// <summary>
    /// Not serialized, so the inspector cannot change this 3-second cap on a backflip.
    /// </summary>
    float backFlipSafeTimer = 3;

    [SerializeField]
    float frontFlipStopOffset = 0.2f;
    [SerializeField]
    float frontFlipSpeed = 20;
    float frontFlipSafeTimer = 3;
    [SerializeField]
    Vector3 forwardFlipStopDirection;

    BasicBicycle bikeCtrl;
    Rigidbody rb;

    public IEnumerator[] tricks;
    bool[] tricksState;

    public BasicBicycle Bike
    {
        set
        {
            bikeCtrl = value;
        }
    }

    public Rigidbody BikeRigidbody
    {
        set
        {
            rb = value;
        }
    }

    public BikeTricks()
    {

        // Creating these iterators runs none of their code, so bikeCtrl and rb may still be unset
        // at this point.
        tricks = new IEnumerator[3];
        tricks[0] = BackFlip();
        tricks[1] = FrontFlip();
        tricks[2] = RotateAround();
        tricksState = new bool[tricks.Length];
    }

    public IEnumerator GetRandomTrick()
    {
        // Flags are checked in order 0, 1, 2, and the first set flag decides which trick is
        // returned.
        if (tricksState[0])
        {
            return BackFlip();
        }

        else if (tricksState[1])
        {
            return FrontFlip();
        }
        else if (tricksState[2])
        {
            return RotateAround();
        }
        // The integer Range excludes its upper bound, so the index is 0, 1 or 2.
        return tricks[UnityEngine.Random.Range(0, tricks.Length)];
    }

    IEnumerator BackFlip()
    {
        float timer = 0;
        // Rotation clamping is off for the flip and is switched back on after the loop, whether it
        // stops early or times out.
        bikeCtrl.ClampRotation = false;
        while (timer < backFlipSafeTimer)
        {
            tricksState[0] = true;
            Vector3 angVel = rb.angularVelocity;
            // Each step moves the x angular velocity a 2·deltaTime fraction of the way toward
            // backFlipSpeed.
            angVel.x = Mathf.Lerp(angVel.x, backFlipSpeed, 2 * Time.deltaTime);
            rb.angularVelocity = angVel;

            timer += +Time.deltaTime;
            // The flip stops once forward is within 0.2 of world forward, which is a chord of
            // about 11.5 degrees. This check only counts after timeOffset seconds, so the starting
            // pose does not end the flip at once.
            if (Vector3.Distance(bikeCtrl.transform.forward, Vector3.forward) < backFlipStopOffset)
            {
                if (timer > timeOffset)
                {
                    break;
                }
            }
            // Steps run at the physics rate because they write rigidbody velocity.
            yield return new WaitForFixedUpdate();
        }
        bikeCtrl.ClampRotation = true;
        // The finished iterator cannot be restarted, so a new one replaces it.
        tricks[0] = BackFlip();
        tricksState[0] = false;
    }

    IEnumerator FrontFlip()
    {
        float timer = 0;
        bikeCtrl.ClampRotation = false;
        while (timer < frontFlipSafeTimer)
        {
            tricksState[1] = true;
            Vector3 angVel = rb.angularVelocity;
            angVel.x = Mathf.Lerp(angVel.x, frontFlipSpeed, 2 * Time.deltaTime);
            rb.angularVelocity = angVel;

            timer += +Time.deltaTime;
            // Same stop test as the backflip, but against the serialized forwardFlipStopDirection.
            if (Vector3.Distance(bikeCtrl.transform.forward, forwardFlipStopDirection) < frontFlipStopOffset)
            {
                if (timer > timeOffset)
                {
                    break;
                }
            }
            yield return new WaitForEndOfFrame();
        }
        bikeCtrl.ClampRotation = true;
        tricks[1] = FrontFlip();
        tricksState[1] = false;
    }



    IEnumerator RotateAround()
    {
        Vector3 eul = default(Vector3);
        float sin = 0;
        while (sin < 1)
        {
            tricksState[2] = true;
            eul = rb.transform.eulerAngles;
            // The ease aims at 1.2 rather than 1, so sin passes 1 and the loop ends. Yaw goes from
            // 0 toward about 360 degrees.
            sin = Mathf.Lerp(sin, 1.2f, Time.deltaTime);
            eul.y = 360 * sin;
            rb.transform.eulerAngles = eul;
            yield return new WaitForEndOfFrame();
        }
        // A full turn equals a yaw of 0, so this snaps the bike back to facing straight ahead.
        eul.y = 0;
        rb.transform.eulerAngles = eul;
        tricks[2] = RotateAround();
        tricksState[2] = false;
    }
}
