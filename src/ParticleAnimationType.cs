/// <summary>How a particle picks its frame: by how much of its life has passed, or one random frame of frameIndexes.</summary>
public enum ParticleAnimationType
{
	LifeTime, RandomFrame
}
