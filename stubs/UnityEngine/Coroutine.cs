// Stand-in for UnityEngine's coroutine and yield types (Coroutine, WaitForEndOfFrame,
// WaitForSeconds, WaitForSecondsRealtime, CustomYieldInstruction, AsyncOperation), written from this
// project's callers; the player (Player.cs) resumes them.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator> ();
		internal object wait;
		internal int readyFrame;
		internal float readyTime;
		internal bool done;
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds (float seconds) => this.seconds = seconds;
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float until;
		public WaitForSecondsRealtime (float time) => until = Time.realtimeSinceStartup + time;
		public override bool keepWaiting => Time.realtimeSinceStartup < until;
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext () => keepWaiting;
		public void Reset () { }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}
}
