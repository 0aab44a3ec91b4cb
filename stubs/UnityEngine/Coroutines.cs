// Stand-in for the Unity engine: yield instructions, Coroutine and AsyncOperation.
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;
		internal object wait;
		internal double resumeAt;
		internal int lastFrame;
		internal bool done;
	}
	/// <summary>
	/// Unlike Unity's, this AsyncOperation exposes no isDone or progress.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
	}
}
