using UnityEngine;

/// <summary>One particle of an EParticleManager: where it is, how it moves, fades, turns and grows, and how long it has left (lifeTime counts down from totalLifeTime).</summary>
public class EParticle
{
	public Vector2 position, velocity, acceleration, physicsSize, animationFrames = Vector2.one;
	public Color color;
	public float alpha, deltaAlpha, roll, deltaRoll, scale, deltaScale, lifeTime, totalLifeTime, creationTime;
	public float gravity, friction, bounciness, minBounceVelocity;
	public bool physics, drawBatched;
	public int emitterID, setAnimationFrame = -1;
	public Image image;

	/// <summary>Starts a life: alpha goes from spawnAlpha to deathAlpha over lifeTime seconds.</summary>
	public void Init(Vector2 position, Vector2 velocity, Vector2 acceleration, Color color, float spawnAlpha, float deathAlpha, float roll, float deltaRoll,
		float scale, float deltaScale, float lifeTime, float creationTime, int emitterID, Image image)
	{
		this.position = position;
		this.velocity = velocity;
		this.acceleration = acceleration;
		this.color = color;
		alpha = spawnAlpha;
		this.color.a = alpha;
		deltaAlpha = lifeTime > 0f ? (deathAlpha - spawnAlpha) / lifeTime : 0f;
		this.roll = roll;
		this.deltaRoll = deltaRoll;
		this.scale = scale;
		this.deltaScale = deltaScale;
		this.lifeTime = totalLifeTime = lifeTime;
		this.creationTime = creationTime;
		this.emitterID = emitterID;
		this.image = image;
		drawBatched = false;
	}
}
