using System.Collections;
using UnityEngine;

/// <summary>
/// A routine that can be paused and resumed. It runs on a hidden object kept across level loads,
/// so it outlives the behaviour that made it.
/// </summary>
public class CoroutineJob
{
	public class Host : MonoBehaviour {}

	static Host host;

	public bool running;
	public bool paused;
	IEnumerator routine;

	public static CoroutineJob Make(IEnumerator routine, bool start = true)
	{
		CoroutineJob job = new CoroutineJob();
		job.routine = routine;
		if (start)
		{
			job.running = true;
			GetHost().StartCoroutine(job.work());
		}
		return job;
	}

	public void pause() { paused = true; }

	public void unpause() { paused = false; }

	/// <summary>
	/// Steps the routine inside the caller's own coroutine. A job that is still running, paused or
	/// not, is already being stepped, so this ends at once and unpause resumes it.
	/// </summary>
	public IEnumerator startAsCoroutine()
	{
		if (running)
			yield break;
		running = true;
		IEnumerator w = work();
		while (w.MoveNext())
			yield return w.Current;
	}

	IEnumerator work()
	{
		while (running)
		{
			if (paused)
				yield return null;
			else if (routine != null && routine.MoveNext())
				yield return routine.Current;
			else
				running = false;
		}
	}

	static Host GetHost()
	{
		if (host == null)
		{
			GameObject o = new GameObject("CoroutineJobs");
			Object.DontDestroyOnLoad(o);
			host = o.AddComponent<Host>();
		}
		return host;
	}
}
