/// <summary>
/// Fixed-size ring of preallocated slots. Push only advances nextFree, wrapping to 0; with length
/// 4, index 3 goes to 0.
/// </summary>
public class CircularPreallocatedBuffer<T>
{
	
	public T[] buffer;
	public int nextFree = 0;
	public int size;
	public int startIndex = 0;
	
	public CircularPreallocatedBuffer(int length)
	{
		buffer = new T[length];
		size = length; //must be initialized because size counts totally objects, even not added
		nextFree = 0;
		for (int i = 0; i < size; i++)
		{
			buffer[i] = default(T);
		}
	}
	
	public void Push()
	{
		nextFree = (nextFree + 1) % buffer.Length;
	}
}
