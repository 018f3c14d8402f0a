using System.Collections.Generic;

/// <summary>
/// Work queued from any thread and run on the main thread at the start of the next frame.
/// </summary>
public static class ThreadEvents
{
	static readonly List<onCallback> queue = new List<onCallback>();

	public static void Main(onCallback callback, object state = null)
	{
		lock(queue) {
			queue.Add(callback);
		}
	}

	public static void Run()
	{
		onCallback[] due;
		lock(queue) {
			due = queue.ToArray();
			queue.Clear();
		}
		foreach(onCallback callback in due) {
			try {
				callback();
			} catch(System.Exception e) {
				UnityEngine.Debug.LogError(e.GetType().Name + ": " + e.Message);
				System.Console.Error.WriteLine(e);
			}
		}
	}
}
