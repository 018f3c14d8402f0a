/*
 * Installed by SmallKamakaziDrone as the FSM's global state. Once the drone has first landed and
 * its 2-second buffer has run out, the drone blows up when its most hated target is within 4
 * units, or when its life timer, armed from a range of 8 to 12 on entry, expires.
 */
using System;
using Lidgren.Network;

public class SmallKamakaziBoom : FState<BaseCreature> {
	public SmallKamakaziBoom() {
	}
	public static SmallKamakaziBoom i = new SmallKamakaziBoom();
	public void doEnter(FSM<BaseCreature> fsm, SmallKamakaziDrone entity) {
		entity.explodeTimeBuffer.reset();
		entity.lifeTimer.set(SmallKamakaziDrone.rand.Range(8f, 12f));
	}

	public void doExecute(FSM<BaseCreature> fsm, SmallKamakaziDrone entity) {
		if(entity.hasFirstLanded && entity.explodeTimeBuffer.expired()) {
			if(entity.MostHated != null) {
				if(UnityEngine.Vector2.Distance(entity.scriptedEntity.GetPosition(), entity.MostHated.GetPosition()) < 4f) {
					entity.KillMe();
					return;
				}
			}
			if(entity.lifeTimer.expired()) {
				entity.KillMe();
			}
		}
	}
}
