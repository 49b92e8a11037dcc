// Stand-in for Unity's coroutines (Unity is not here): Coroutine, the yield instructions WaitForSeconds (game
// time), WaitForEndOfFrame and AsyncOperation, and the runner the frame loop calls. A coroutine may also yield
// null (next frame), a WWW (until done) or another IEnumerator (runs nested, then the outer one goes on).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame;
        internal double waitUntil;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>A scene load in progress (Application.LoadLevelAsync); a new one is never done.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        internal int frames;

        public float progress { get; internal set; }

        public bool isDone { get; internal set; }
    }

    public static partial class Engine
    {
        static readonly List<Coroutine> coroutines = new List<Coroutine>();

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            lock (gate)
            {
                Coroutine co = new Coroutine(owner, routine);
                coroutines.Add(co);
                Advance(co);
                return co;
            }
        }

        /// <summary>Deactivating or destroying an object stops its components' coroutines.</summary>
        static void StopCoroutines(Component owner)
        {
            foreach (Coroutine co in coroutines)
                if (ReferenceEquals(co.owner, owner))
                    co.done = true;
        }

        /// <summary>Resumes the coroutines whose wait is over: the WaitForEndOfFrame ones, or all the others.</summary>
        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || (co.wait is WaitForEndOfFrame) != endOfFrame)
                    continue;
                if (!Alive(co.owner))
                    co.done = true;
                else if (endOfFrame || (frameCount > co.waitFrame && Ready(co)))
                    Advance(co);
            }
            coroutines.RemoveAll(co => co.done);
        }

        static bool Ready(Coroutine co)
        {
            if (co.wait is WaitForSeconds)
                return Time.now >= co.waitUntil;
            if (co.wait is AsyncOperation)
                return ((AsyncOperation)co.wait).isDone;
            if (co.wait is WWW)
                return ((WWW)co.wait).isDone;
            return true;
        }

        /// <summary>Runs the coroutine to its next yield and records what it waits for.</summary>
        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    co.done = true;
                    return;
                }
                if (!more)
                {
                    co.stack.Pop();
                    co.done = co.stack.Count == 0;
                    continue;
                }
                if (top.Current is IEnumerator)
                {
                    co.stack.Push((IEnumerator)top.Current);
                    continue;
                }
                co.wait = top.Current;
                co.waitFrame = frameCount;
                if (co.wait is WaitForSeconds)
                    co.waitUntil = Time.now + ((WaitForSeconds)co.wait).seconds;
                return;
            }
        }
    }
}
