using UnityEngine;

/// <summary>
/// Something a player rides (ChickenMech, DefenceMech come with a later issue). While mounted,
/// PlayerControl hands the controls to UpdateControls: Left and Right drive it, and the player
/// rides on top.
/// </summary>
public class Vehicle : Entity
{
	public PlayerEntity mountedPlayer;
	public float speed = 6f;

	public virtual void UpdateControls()
	{
		if (EGame.i == null || EGame.i.keyMapper == null)
			return;
		if (EGame.i.keyMapper.IsHeld("Left"))
			vel.x = -speed;
		else if (EGame.i.keyMapper.IsHeld("Right"))
			vel.x = speed;
		else
			vel.x = 0f;
		if (vel.x != 0f)
			flip = vel.x < 0f;
		if (mountedPlayer != null)
		{
			mountedPlayer.vel = Vector2.zero;
			mountedPlayer.pos = new Vector2(pos.x, pos.y - mountedPlayer.size.y);
		}
	}
}
