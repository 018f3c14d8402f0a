using UnityEngine;

/// <summary>
/// A rocket jump preset: set launches an entity up at jumpPower and along direction (or its way of
/// moving when 0) at forwardPower, capped at maxVel. It is jumping while the entity still rises,
/// and blocks another jump until then.
/// </summary>
public class JumpSetting
{
	public Vector2 maxVel = new Vector2(10f, 20f);
	public float forwardPower, jumpPower, direction;
	private Entity entity;

	public void set(Entity entity)
	{
		this.entity = entity;
		float way = direction != 0f ? Mathf.Sign(direction) : Mathf.Sign(entity.vel.x != 0f ? entity.vel.x : entity.accel.x);
		entity.maxVel = maxVel;
		entity.vel = new Vector2(way * forwardPower, -jumpPower);
		entity.standing = false;
	}

	/// <summary>A setting of its own with this one's values (a jump's jitter leaves the preset as it is).</summary>
	public JumpSetting Copy()
	{
		return (JumpSetting)MemberwiseClone();
	}

	public bool IsJumping()
	{
		return entity != null && entity.vel.y < 0f;
	}

	public bool IsBlocked()
	{
		return IsJumping();
	}
}
