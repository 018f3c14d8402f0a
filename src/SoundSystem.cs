using UnityEngine;

/// <summary>
/// Plays nothing: this build has no audio. Play always hands back an instance so callers can keep it.
/// </summary>
public class SoundSystem
{
	public SoundInstance Play(SoundData sound, Vector2 position)
	{
		return new SoundInstance { sound = sound };
	}

	public SoundInstance Play(SoundData sound, bool loop)
	{
		return new SoundInstance { sound = sound, loop = loop };
	}
}
