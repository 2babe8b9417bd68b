/*
 * Pauses or resumes the Animator on this GameObject by toggling its enabled flag.
 */
using UnityEngine;

public class CameraAnimationController : MonoBehaviour
{
    private Animator animator;

    /// <summary>
    /// Both toggles need this lookup to have run first, or the field is still null.
    /// </summary>
    void Start()
    {
        animator = GetComponent<Animator>();
    }

    public void TurnAnimatorOff()
    {
        animator.enabled = false;
    }

    public void TurnAnimatorOn()
    {
        animator.enabled = true;
    }
}
