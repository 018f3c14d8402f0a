using System.Collections.Concurrent;

/// <summary>A queue that threads can share without locks.</summary>
public class LockFreeQueue<T>
{
	private readonly ConcurrentQueue<T> queue = new ConcurrentQueue<T>();

	public void Enqueue(T item)
	{
		queue.Enqueue(item);
	}

	public bool TryDequeue(out T item)
	{
		return queue.TryDequeue(out item);
	}
}
