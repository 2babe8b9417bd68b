/*
 * Transform helpers. They snap one object so its VertexSnap snap point sits on another object's
 * attach point, clamp the x rotation to a lean limit, drop an object onto the surface below with a
 * downward raycast, and run a coroutine that eases local scale toward a target.
 */
using UnityEngine;
using System.Collections;

public static class TransormExtension
{

    public static void AttachToPoint(this Transform trans, Transform target)
    {
        // Both objects need a VertexSnap component; otherwise nothing moves.
        if(trans.GetComponent<VertexSnap>() == null || target.GetComponent<VertexSnap>() == null)
        {
            return;
        }

        VertexSnap t = trans.GetComponent<VertexSnap>();
        VertexSnap target_t = target.GetComponent<VertexSnap>();


        // This is the offset from the snap point to the pivot. For example, a pivot at (0,0,0)
        // with its snap point at (0,0,1) gives (0,0,-1); with an attach point at (5,0,5), the
        // pivot goes to (5,0,4).
        Vector3 transVector = trans.position - t.GetSnapToPointPosition;
        Vector3 targetVector = target_t.GetAttachPointPosition + transVector;

        trans.position = targetVector;
    }

    public static void ClampRotation(this Transform trans, float limitAngle)
    {
        float trans_leanForwardAxis = trans.eulerAngles.x;

        // eulerAngles.x lies in 0..360, so values above 180 are negative leans. With a limit of
        // 20, 350 stays, 300 becomes 340 and 30 becomes 20.
        if (trans_leanForwardAxis > 180)
            trans_leanForwardAxis = Mathf.Clamp(trans_leanForwardAxis, 360 - limitAngle, 360);
        else
            trans_leanForwardAxis = Mathf.Clamp(trans_leanForwardAxis, 0, limitAngle);

        // The y and z rotation are reset to zero; only the clamped x lean is kept.
        trans.rotation = Quaternion.Euler(trans_leanForwardAxis, 0, 0);

    }

    //Raycast down from trans position and set the height to the hit point
    public static void SetToGround(this Transform trans, float heightOffset = 0, float rayHeightOffset = 0)
    {
        RaycastHit hit;
        // The ray has no length limit; when nothing is below, the position is left unchanged.
        if (Physics.Raycast(trans.position + new Vector3(0, rayHeightOffset, 0), Vector3.down, out hit))
        {
            Vector3 newPosition = trans.position;
            newPosition.y = hit.point.y + heightOffset;
            trans.position = newPosition;
        }
    }

    //Sets the transform size  as target
    public static IEnumerator StretchToTargetScale(this Transform transform , Vector3 targetScale = default(Vector3), float speed = 0, float threshold = 0, bool useTimeScale = false)
    {
        float sinStartTime = Time.time;

        while (Vector3.Distance(transform.localScale, targetScale) > threshold)
        {

            // The Lerp factor is sin(elapsed × speed). For example, speed 2 gives t ≈ 0.48 after
            // 0.25 s. With speed 0, t stays 0 and the loop runs until the scale is already within
            // threshold.
            transform.localScale = Vector3.Lerp(transform.localScale, targetScale, Mathf.Sin((Time.time - sinStartTime) * ((speed) / (useTimeScale ? Time.timeScale : 1))));
            yield return new WaitForEndOfFrame();
        }
    }

    
}
