/*
 * Runs a predefined event stage that plays a sound at the area's centre on a short timer and, on a
 * slower timer, advances once no player entity is inside the area.
 */
using UnityEngine;
using Lidgren.Network;

[FactoryAttribute("PredefinedEvents", "EventLeaveArea")]
public class EventLeaveArea : PredefinedEventStageScript {

	Timer checkTime = new Timer(1);

	Timer tickTimer = new Timer(0.5);

	public override void OnUpdate(PredefinedEvent evt)
    {
		if (tickTimer.expired())
		{
			tickTimer.reset();
			// The centre is the position plus half the size on each axis.
			gc.system.sound.Play(EGame.i.getDatabase().getTangible<SoundData>("Sounds/Items/Coin/TreasurePickup3"), new Vector2(evt.GetPosition().x + (evt.GetSize().x / 2f), evt.GetPosition().y + (evt.GetSize().y / 2f)));
		}

		if (!checkTime.expired())
			return;

		checkTime.reset();

		int xstart = evt.GetPosition().x;
		int ystart = evt.GetPosition().y;
		int xrange = evt.GetSize().x;
		int yrange = evt.GetSize().y;

		bool hasPlayersInside = false;

		// The callback sets the flag and returns false for a player, and returns true for every
		// other entity.
		evt.world.getEntitiesInAreaStep(xstart, ystart, xrange, yrange, (Entity entity) => {

			if (entity.entityTypeID == Entity.eEntityID.PLAYER)
			{
				hasPlayersInside = true;
				return false;
			}
			return true;

		});

		if (!hasPlayersInside)
			evt.AdvanceStage();
	}

	public override string GetGoal(PredefinedEvent evt)
    {
		return "Leave the designated area";
	}

}
