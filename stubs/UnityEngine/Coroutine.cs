// Stands in for the Unity engine's coroutine types: Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame.
using System.Collections;

namespace UnityEngine
{
    // Anything a coroutine may wait on until Done (WWW implements it).
    internal interface IStubYield { bool Done { get; } }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;      // what it yielded last
        internal double resumeAt;  // game time, for WaitForSeconds
        internal int frame;        // frame it last ran in
        internal bool done;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
