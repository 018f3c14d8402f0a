using UnityEngine;

/// <summary>
/// Steers an entity that uses it (Entity.useNavigator): each frame its acceleration is the
/// seek force of the configuration (see SteeringConfiguration) divided by mass, and its speed is
/// held to maxSpeed.
/// </summary>
public class Navigator
{
	public class Steering
	{
		/// <summary>The point wandering seeks.</summary>
		public Vector2 wanderTarget;
	}

	public EoSEntity owner;
	public float mass = 1f;
	public float maxSpeed = 5f;
	/// <summary>Where wandering stays around (a creature's spawn point).</summary>
	public Vector2 home;
	public Steering steering = new Steering();
	public SteeringConfiguration config = new SteeringConfiguration();
	private static System.Random rand = new System.Random();

	public Navigator(EoSEntity owner)
	{
		this.owner = owner;
	}

	public void SetConfiguration(SteeringConfiguration configuration)
	{
		config = configuration ?? new SteeringConfiguration();
	}

	/// <summary>Sets the entity's acceleration for this frame.</summary>
	public void Update(Entity entity)
	{
		Vector2 target;
		float power;
		if (config.pursuitNav != null && config.pursuitNav.owner != null)
		{
			target = config.pursuitNav.owner.pos + config.pursuitOffset;
			power = config.pursuitPower;
		}
		else
		{
			if ((steering.wanderTarget - entity.pos).magnitude <= config.wanderDistance)
				steering.wanderTarget = home + rand.Direction() * (float)(rand.NextDouble() * config.wanderRadius);
			steering.wanderTarget += rand.Direction() * config.wanderJitter;
			target = steering.wanderTarget;
			power = config.wanderPower;
		}
		Vector2 desired = (target - entity.pos).normalized * maxSpeed;
		entity.accel = (desired - entity.vel) * power / Mathf.Max(mass, 0.01f);
		if (entity.vel.magnitude > maxSpeed)
			entity.vel = entity.vel.normalized * maxSpeed;
	}
}
