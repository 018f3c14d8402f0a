using System;

/// <summary>
/// A growable list that exposes its backing array: buffer holds the items and may be longer than
/// size, the number of items in use. Clear keeps the array for reuse.
/// </summary>
public class BetterList<T>
{
	public T[] buffer;
	public int size;

	public BetterList()
	{
	}

	public T this[int i]
	{
		get { return buffer[i]; }
		set { buffer[i] = value; }
	}

	/// <summary>Doubles the array (at least 32 items) when it is full.</summary>
	private void AllocateMore()
	{
		T[] newList = (buffer != null) ? new T[Math.Max(buffer.Length << 1, 32)] : new T[32];
		if (buffer != null && size > 0)
			Array.Copy(buffer, newList, size);
		buffer = newList;
	}

	public void Add(T item)
	{
		if (buffer == null || size == buffer.Length)
			AllocateMore();
		buffer[size++] = item;
	}

	/// <summary>Forgets the items but keeps the array.</summary>
	public void Clear()
	{
		size = 0;
	}

	/// <summary>
	/// Makes the array exactly count long (cutting or padding with default values) and counts all
	/// of it as used.
	/// </summary>
	public void ForceResize(int count)
	{
		if (count < 0)
			count = 0;
		if (buffer == null)
			buffer = new T[count];
		else if (buffer.Length != count)
			Array.Resize(ref buffer, count);
		size = count;
	}

	public T[] ToArray()
	{
		T[] list = new T[size];
		if (size > 0)
			Array.Copy(buffer, list, size);
		return list;
	}
}
