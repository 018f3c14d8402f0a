public class SoundInstance
{
	public SoundData sound;
	public bool loop;
	/// <summary>Where it plays (moved along with what makes it).</summary>
	public UnityEngine.Vector2 Position;

	/// <summary>Stops it (nothing plays in this build).</summary>
	public void Stop()
	{
		loop = false;
	}
}
