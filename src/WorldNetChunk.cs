namespace CommonEOS
{
	/// <summary>A 64 by 64 tile part of a world as a client receives it.</summary>
	public class WorldNetChunk
	{
		public bool chunkReady;
	}
}
