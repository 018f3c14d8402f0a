using LitJson;
using UnityEngine;

/// <summary>
/// A beam weapon built from components. Its tool data gives the "damage" of a "damageType"
/// (default Kinetic), the beam's "range" (default 12) and "fireRate" (seconds a shot, default
/// 0.25), and the components fitted ("components": [{ "name": "Toxic", "rank": 10 }], SingletonSet
/// "ToolComponents"), which change it when it is taken in hand (DamageByType) and hear of its hits.
/// While the left trigger is held it fires: the first creature (or creature's pawn) of another
/// faction on the aim takes each type's DamageByType, or the tile the beam stops at is hit (and a
/// placeable of another faction there, IsLaserWeaponBlocked).
/// </summary>
[FactoryAttribute("Tools", "ComponentBasedTool")]
public class ComponentBasedTool : Tool
{
	public System.Collections.Generic.List<ToolComponentData> components = new System.Collections.Generic.List<ToolComponentData>();
	private Timer fireTimer = new Timer(0.25);
	private float range = 12f;
	private Laser laser;

	public override void OnEquip()
	{
		JsonData json = data.rootJson;
		int damage;
		float value;
		DamageType type;
		System.Array.Clear(DamageByType, 0, DamageByType.Length);
		TangibleData.getInt(json, "damage", out damage);
		if (!TangibleData.getEnum(json, "damageType", out type))
			type = DamageType.Kinetic;
		DamageByType[(int)type] = damage;
		if (TangibleData.getFloat(json, "range", out value))
			range = value;
		if (TangibleData.getFloat(json, "fireRate", out value))
			fireTimer.set(value);
		fireTimer.forceDone();
		components.Clear();
		JsonData list = json.Keys.Contains("components") ? json["components"] : null;
		for (int i = 0; list != null && list.IsArray && i < list.Count; i++)
		{
			string name;
			int rank;
			TangibleData.getString(list[i], "name", out name);
			TangibleData.getInt(list[i], "rank", out rank);
			ToolComponent component = SingletonSetAttribute.Get<ToolComponent>("ToolComponents", name);
			if (component == null)
			{
				Debug.LogError(data.name + ": no tool component " + name);
				continue;
			}
			ToolComponentData fitted = new ToolComponentData { component = component, rank = rank, tool = this };
			components.Add(fitted);
			component.OnEquipped(fitted);
		}
		toolRenderer.muzzle = data.toolMuzzle;
		toolRenderer.setToolPart(ToolPart.Frame, "Weapons/" + data.sprite);
		laser = owner.EOSWorld.laserManager.AddLaser(EGame.i.getDatabase().getTangible<LaserData>(data.laserFX));
	}

	public override void OnUpdate()
	{
		if (laser == null || owner.EOSWorld == null)
			return;
		laser.SetVisible(owner.LeftTriggerDown);
		if (!owner.LeftTriggerDown)
			return;
		Vector2 from = owner.GetMuzzlePosition(), forward = owner.GetMuzzleForward();
		float distance;
		Point tile;
		bool wall = owner.EOSWorld.collisionMap.raycastTest(from.x, from.y, forward.x * range, forward.y * range, true, owner.EOSWorld.IsLaserWeaponBlocked, out distance, out tile);
		Vector2 end = from + forward * distance;
		laser.SetPosition(from.x, from.y, end.x, end.y);
		if (!fireTimer.expired())
			return;
		fireTimer.reset();
		Entity[] hits = new Entity[8];
		owner.EOSWorld.raycastEntities(from.x, from.y, end.x - from.x, end.y - from.y, owner, ref hits);
		foreach (Entity target in hits)
		{
			if (target == null)
				break;
			if (target.entityTypeID != EntityType.Creature && target.entityTypeID != EntityType.Pawn || target.factionID == owner.factionID)
				continue;
			laser.SetEndHit(true);
			for (int t = 0; t < DamageByType.Length; t++)
				if (DamageByType[t] > 0)
					target.receiveDamage((DamageType)t, DamageByType[t], owner);
			foreach (ToolComponentData fitted in components)
				fitted.component.OnDamageTarget(fitted, null, target);
			return;
		}
		laser.SetEndHit(wall);
		Placeable placeable = wall ? owner.EOSWorld.placeableLayer.GetPlaceable(tile) : null;
		for (int t = 0; placeable != null && placeable.GetFactionID() != owner.factionID && t < DamageByType.Length; t++)
			placeable.receiveDamage((DamageType)t, DamageByType[t], owner, true);
		if (wall)
			foreach (ToolComponentData fitted in components)
				fitted.component.OnCollideTerrain(fitted, null, new TraceResult { tile = tile, pos = end, placeableHit = placeable != null });
	}

	public override void OnUnequip()
	{
		OnExit();
		toolRenderer.clear();
	}

	public override void OnExit()
	{
		Laser.Remove(laser);
		laser = null;
	}
}
