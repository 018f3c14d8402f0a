public class SoundInstance
{
	public SoundData sound;
	public bool loop;
}
