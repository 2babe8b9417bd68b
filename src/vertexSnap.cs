/*
 * Component holding two inspector-assigned transforms, an attach point and a snap-to point, and
 * reporting their current world positions.
 */
using UnityEngine;

public class VertexSnap : MonoBehaviour
{

    [System.Serializable]
    private struct VertexSnapInfo
    {
        [SerializeField]
        private Transform AttachPoint;
        [SerializeField]
        private Transform SnapToPoint;

        private VertexSnapInfo(Transform attachPoint, Transform snapToPoint)
        {
            AttachPoint = attachPoint;
            SnapToPoint = snapToPoint;
        }

        /// <summary>
        /// Reads the transform's position at call time, so results follow the points as they move.
        /// </summary>
        public Vector3 GetAttachPointPosition
        {
            get { return AttachPoint.position; }
        }
        public Vector3 GetSnapToPointPosition
        {
            get { return SnapToPoint.position; }
        }
    }
	
    [SerializeField]
    private VertexSnapInfo vertInfo;

    /// <summary>
    /// Exposes the private struct's positions to other scripts.
    /// </summary>
    public Vector3 GetAttachPointPosition
	{
		get { return vertInfo.GetAttachPointPosition; }
	}

	public Vector3 GetSnapToPointPosition
	{
		get { return vertInfo.GetSnapToPointPosition; }
	}
}
