// Stand-in for the Unity engine (UnityEngine): yield instructions for coroutines (WaitForSeconds, CustomYieldInstruction, AsyncOperation, Coroutine)
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	// Waits in scaled game time: with Time.timeScale 0 it holds.
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// Resumes the coroutine once keepWaiting turns false (checked each frame after Update).
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get { return isDone ? 1f : 0f; } }
	}

	// Returned by StartCoroutine; yielding it waits until that coroutine ends.
	public sealed partial class Coroutine : YieldInstruction
	{
		internal Coroutine() { }
	}
}
