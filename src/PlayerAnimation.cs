/*
 * Serializable wrapper around an Animator: AnimationState maps idle, jump and crouch to 0, 1 and 2
 * on the integer parameter "state" and remembers the previous state, Land fires the Land trigger
 * and Shoot drives the shooting parameters.
 */
using System;
using UnityEngine;

/// <summary>
/// Обертывает Анимацию Машины
/// </summary>
[Serializable]
public class PlayerAnimation
{
    [SerializeField]
    private Animator animator;

    private string stateName = "state";

    public enum AnimStates { idle, jump, crouch }

    private AnimStates animState;
    private AnimStates lastState;
    public AnimStates AnimationState
    {
        get { return animState; }
        set
        {
            // The previous value is stored even when the same state is set again, so setting jump
            // twice leaves LastState as jump.
            lastState = animState;
            switch (value)
            {
                case AnimStates.idle:
                    {
                        animator.SetInteger(stateName, 0);
                        break;
                    }
                case AnimStates.jump:
                    {
                        animator.SetInteger(stateName, 1);
                        break;
                    }
                case AnimStates.crouch:
                    {
                        animator.SetInteger(stateName, 2);
                        break;
                    }
                default:
                    break;
            }
            animState = value;
        }
    }

    public AnimStates LastState
    {
        get { return lastState; }
    }

    public void Land()
    {
        animator.SetTrigger("Land");
    }

    public void Shoot(bool val)
    {
        animator.SetBool("ShootReady", val);
        // ShootReady always follows val, while the Shoot trigger fires only when val is true.
        if(val)
        {
            animator.SetTrigger("Shoot");
        }
    }
}
