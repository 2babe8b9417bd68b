// Stand-in for the Unity engine (UnityEngine.YieldInstruction, WaitForSeconds, WaitForEndOfFrame,
// WaitForFixedUpdate, Coroutine) and the engine's coroutine scheduler: plain, written from the game's calls;
// no engine code.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    // Waits that long in scaled time (Time.time).
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        enum Wait { None, Frame, Seconds, EndOfFrame, FixedStep, Other }

        static readonly List<Coroutine> running = new List<Coroutine>();

        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        Wait wait;
        int yieldFrame;      // frame of the last yield: a "next frame" wait never resumes in that same frame
        double resumeAt;  // in Time.scaledTime
        Coroutine awaited;   // the nested coroutine this one waits for
        Coroutine parent;    // the coroutine waiting for this one
        internal bool done;

        Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new System.ArgumentNullException("routine");
            if (!owner.owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine);
            running.Add(c);
            c.Advance();
            return c;
        }

        // Runs the routine to its next yield and decides what it waits for.
        void Advance()
        {
            if (done) return;
            bool more;
            try { more = routine.MoveNext(); }
            catch (System.Exception e)
            {
                Finish();
                Lifecycle.Report(e);
                return;
            }
            if (done) return;   // stopped from inside
            if (!more) { Finish(); return; }
            object y = routine.Current;
            yieldFrame = Time.frames;
            awaited = null;
            if (y is WaitForSeconds) { wait = Wait.Seconds; resumeAt = Time.scaledTime + ((WaitForSeconds)y).seconds; }
            else if (y is WaitForEndOfFrame) wait = Wait.EndOfFrame;
            else if (y is WaitForFixedUpdate) wait = Wait.FixedStep;
            else if (y is Coroutine) WaitFor((Coroutine)y);
            else if (y is IEnumerator) WaitFor(Start(owner, (IEnumerator)y));
            else wait = Wait.Frame;
        }

        void WaitFor(Coroutine child)
        {
            if (child == null || child.done) { wait = Wait.Frame; return; }
            wait = Wait.Other;
            awaited = child;
            child.parent = this;
        }

        void Finish()
        {
            done = true;
            running.Remove(this);
            var p = parent;
            parent = null;
            if (p != null && !p.done && p.awaited == this)
            {
                p.awaited = null;
                p.wait = Wait.None;
                p.Advance();
            }
        }

        void Kill()
        {
            done = true;
            parent = null;
            running.Remove(this);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var c in running.ToArray())
                if (c.owner == owner) c.Kill();
        }

        internal static void StopEverything()
        {
            foreach (var c in running.ToArray()) c.Kill();
        }

        // After Update: "yield return null" and WaitForSeconds whose time has come.
        internal static void RunFrameWaits()
        {
            foreach (var c in running.ToArray())
            {
                if (c.done || c.yieldFrame >= Time.frames) continue;
                if (c.wait == Wait.Frame || (c.wait == Wait.Seconds && Time.scaledTime + 1e-6 >= c.resumeAt)) c.Advance();
            }
        }

        internal static void RunEndOfFrame()
        {
            foreach (var c in running.ToArray())
                if (!c.done && c.wait == Wait.EndOfFrame) c.Advance();
        }

        internal static void RunFixedStep()
        {
            foreach (var c in running.ToArray())
                if (!c.done && c.wait == Wait.FixedStep) c.Advance();
        }
    }
}
