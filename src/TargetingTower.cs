using System.Collections.Generic;
using UnityEngine;

/// <summary>What the attack towers (ProjectileTower, BeamTower, AOETower) share: their sprite, targeting and hits.</summary>
public class TargetingTower : TowerScript
{
	/// <summary>Shows the sheet of that name, with "_small" on the small hardpoint (style 1) and "_upgraded" once upgraded.</summary>
	protected void SetSprite(TowerHardpoint hardpoint, string name, int upgradeValue)
	{
		sprite = new Animation(new AnimationSheet(name + (hardpoint.style == 1 ? "_small" : "") + (upgradeValue > 0 ? "_upgraded" : ""), 64, 64, "center"), 0.11f, Animation.ToFrom(0, 5), false);
	}

	/// <summary>The living creatures within range of the hardpoint's middle, nearest first.</summary>
	protected static List<Creature> CreaturesInRange(TowerHardpoint hardpoint, float range)
	{
		Entity[] found = new Entity[64];
		Vector2 middle = hardpoint.placeable.Middle;
		hardpoint.placeable.world.getEntitiesInRange(middle, range, null, ref found);
		List<Creature> creatures = new List<Creature>();
		for (int i = 0; i < found.Length && found[i] != null; i++)
			if (found[i] is Creature && !found[i]._killed && found[i].health > 0)
				creatures.Add((Creature)found[i]);
		creatures.Sort((a, b) => (a.pos - middle).sqrMagnitude.CompareTo((b.pos - middle).sqrMagnitude));
		return creatures;
	}

	/// <summary>Hits the creature for damage times (1 + upgrade value), with an impact effect on it.</summary>
	protected static void Hit(TowerHardpoint hardpoint, Creature creature, DamageType type, int damage, string impact)
	{
		creature.effects.addEffect(EffectDepth.Last, new AnimationEffect(0f, 0f, impact, 64, 64, 0.05f, new int[] { 0, 1, 2, 3 }, false));
		creature.receiveDamage(type, damage * (1 + hardpoint.UpgradeValue), null, DamageInfo.None, true);
	}
}
