/*
 * Base class for tower behaviours hosted by TowerHardpoint. It provides lifecycle, update, draw
 * and network-message hooks; the defaults log creation and destruction and animate and draw an
 * optional sprite.
 */
using UnityEngine;
using Lidgren.Network;
public class TowerScript
{
	protected Animation sprite;

	public virtual void OnCreated(TowerHardpoint hardpoint)
	{
		Debug.Log(this + " Created");
	}

	public virtual void OnDestroy(TowerHardpoint hardpoint)
	{
		Debug.Log(this + " Destroyed");
	}

	public virtual void OnUpgraded(TowerHardpoint hardpoint, int newUpgradeValue)
	{
	}

	public virtual void OnUpdate(TowerHardpoint hardpoint)
	{
	}

	public virtual void OnVisualUpdate(TowerHardpoint hardPoint)
	{
		if (this.sprite != null)
		{
			this.sprite.update();
		}
	}

	/// <summary>
	/// The sprite is drawn 0.1 above the hardpoint position, then OnDraw runs, so subclasses can
	/// add drawing without replacing the sprite.
	/// </summary>
	public virtual void Draw(TowerHardpoint hardpoint)
	{
		Vector2 position = hardpoint.placeable.GetPosition();
		if (this.sprite != null)
		{
			this.sprite.draw(position.x, position.y + 0.1f, Color.white);
		}
		this.OnDraw(hardpoint);
	}

	public virtual void OnDraw(TowerHardpoint hardpoint)
	{
	}

	public virtual void OnMessage(TowerHardpoint hardpoint, NetIncomingMessage msg)
	{
	}
}
