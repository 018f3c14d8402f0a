public class SoundInstance
{
	public SoundData sound;
	public bool loop;
	/// <summary>Where it plays (moved along with what makes it).</summary>
	public UnityEngine.Vector2 Position;
	/// <summary>Its loudness and pitch, 1 as the sound was made.</summary>
	public float Volume = 1f, Pitch = 1f;

	/// <summary>Stops it (nothing plays in this build).</summary>
	public void Stop()
	{
		loop = false;
	}
}
