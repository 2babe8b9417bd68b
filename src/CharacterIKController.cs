/*
 * Drives the Animator's inverse kinematics so each hand and foot is pulled toward a scene target,
 * blended by a per-limb weight. Start caches the Animator, and OnAnimatorIK, which Unity calls
 * during the IK pass, then sets the four position weights and the four target positions.
 */
using UnityEngine;

public class CharacterIKController : MonoBehaviour {

    [SerializeField]
    private Transform rightHandTarget;
    [SerializeField]
    private Transform leftHandTarget;
    [SerializeField]
    private Transform rightFootTarget;
    [SerializeField]
    private Transform leftFootTarget;


    [SerializeField]
    private float rightHandWeight = 1;
    [SerializeField]
    private float leftHandWeight;
    [SerializeField]
    private float leftFootWeight;
    [SerializeField]
    private float rightFootWeight;

    private Animator animator;

    void Start()
    {
        animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnAnimatorIK()
    {
        animator.SetIKPositionWeight(AvatarIKGoal.LeftFoot, leftFootWeight);
        animator.SetIKPositionWeight(AvatarIKGoal.RightFoot, rightFootWeight);
        animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, leftHandWeight);
        animator.SetIKPositionWeight(AvatarIKGoal.RightHand, rightHandWeight);

        animator.SetIKPosition(AvatarIKGoal.RightHand, rightHandTarget.position);
        animator.SetIKPosition(AvatarIKGoal.LeftHand, leftHandTarget.position);
        animator.SetIKPosition(AvatarIKGoal.RightFoot, rightFootTarget.position);
        animator.SetIKPosition(AvatarIKGoal.LeftFoot, leftFootTarget.position);
    }
}
