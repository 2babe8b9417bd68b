/*
 * Countdown timer driven by its caller. Each Tick subtracts the frame's deltaTime, runs the update
 * callbacks, and, once the time left drops below zero, runs the completion callbacks. The
 * TickTimer extension ticks only while the timer is not done, so through it the completion fires
 * once. Stop marks the timer done by setting the time left to -1.
 */
using System;
using UnityEngine;

namespace UnityEngine
{
    public class Timer
    {
        public System.Action callBack;
        public System.Action onUpdateCallBack;
        public float timeLeft;

        public Timer(float delay)
        {
            timeLeft = delay;
        }

        public Timer(float delay, System.Action callBack)
        {
            timeLeft = delay;
            this.callBack = callBack;
        }

        public Timer(float delay, System.Action callBack, System.Action updateCallBack)
        {
            timeLeft = delay;
            this.callBack = callBack;
            this.onUpdateCallBack = updateCallBack;
        }

        public Timer(float delay, System.Action[] callBack)
        {
            timeLeft = delay;
            // The actions are combined into one multicast delegate, which invokes them in array
            // order.
            foreach(System.Action act in callBack)
            {
                this.callBack += act;
            }
        }

        public Timer(float delay, System.Action[] callBack, System.Action[] updateCallBack)
        {
            timeLeft = delay;
            foreach (System.Action act in callBack)
            {
                this.callBack += act;
            }
            foreach (System.Action act in updateCallBack)
            {
                this.onUpdateCallBack += act;
            }
        }
        public bool IsDone()
        {
            // The test is strictly below zero, so a timer with a delay of 0 becomes done only
            // after its first tick.
            return timeLeft < 0;
        }

        public void Tick()
        {
            timeLeft -= Time.deltaTime;
            if (onUpdateCallBack != null) onUpdateCallBack();

            // Called directly on a finished timer, Tick runs callBack again on every call.
            if (timeLeft < 0)
            {
                if (callBack != null) callBack();
            }
        }

        public void Stop()
        {
            // Stop does not invoke callBack; it only makes IsDone return true.
            timeLeft = -1;
        }
    }

    public static class Timers
    {
        public static void TickTimer(this Timer timer)
        {
            if(!timer.IsDone())
            {
                timer.Tick();
            }
            else
            {
                // This assigns only the local parameter; the caller's reference is unchanged.
                timer = null;
            }
        }
    }
}
