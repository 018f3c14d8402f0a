/*
 * Moves the owner up to nine units along its current direction of travel, to the farthest spot
 * that is clear. It plays a warp animation at both ends of the jump.
 */
using System;
using UnityEngine;

[FactoryAttribute("Actions", "TeleportAction")]
public class TeleportAction : Action {

    public override bool OnActivate() {
        // With no velocity there is no direction, so the action fails.
        if(owner.vel == Vector2.zero) return false;

        float distance = 10f;
        while(distance > 0) {
            // The decrement comes before the offset, so the distances tried are 9, 8, … down to 0;
            // a free spot at 0 teleports the owner in place and still returns true.
            distance--;
            Vector2 offset = owner.vel.normalized * distance;
            Vector2 targetPosition = offset + owner.pos;

            // The target is cut to whole cells and the owner's size is rounded up, so an owner 1.2
            // wide checks a space 2 cells wide.
            if(owner.EOSWorld.CheckForEmpty((int)targetPosition.x, (int)targetPosition.y, Mathf.CeilToInt(owner.size.x), Mathf.CeilToInt(owner.size.y))) {
                // The first effect runs frames 8 to 0 at the old position, and the second runs 0
                // to 8 at the new one.
                owner.EOSWorld.spriteEffects.addEffect(EffectDepth.Foreground, new AnimationEffect(owner.pos.x + 1f, owner.pos.y + 1f, "warp", 128, 128, 0.1f, new int[] { 8, 7, 6, 5, 4, 3, 2, 1, 0 }, false));
                owner.pos = targetPosition;
                owner.EOSWorld.spriteEffects.addEffect(EffectDepth.Foreground, new AnimationEffect(owner.pos.x + 1f, owner.pos.y + 1f, "warp", 128, 128, 0.1f, new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8 }, false));
                return true;
            }
        }
        return false;
    }

}
