using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// A kind of creature (data/tangibles, "type": "creature"): its script (the Factory "Creatures"
/// name), size, health, speed, damage, aggro range, faction, whether it flies (ignoreGravity) or
/// goes through the tiles (ignoreTerrain), its sprite, sounds and gibs, and its
/// animations: "animations": { "NAME": { "frames": 8, "frameTime": 0.1, "once": true } } (an
/// animation not listed is one looping frame; each creature plays its own copy).
/// </summary>
[FactoryAttribute("Tangibles", "creature")]
public class CreatureData : TangibleData
{
	public string script;
	public string sprite;
	public string gibSheet;
	public string deathSound;
	public Vector2 size = Vector2.one;
	public int Health = 10;
	public float maxSpeed = 5f;
	public float jumpPower = 20f;
	public float aggroRange = 20f;
	public int factionID = 2;
	public bool docile, ignoreGravity, ignoreTerrain;
	public int attackDamage;
	public int contactDamage;
	public int contactPlaceableDamage;
	public DamageType attackDamageType = DamageType.Physical;
	public DamageType contactPlaceableDamageType = DamageType.Physical;
	public Dictionary<string, Animation> animations = new Dictionary<string, Animation>();

	public CreatureData(JsonData data) : base(data)
	{
		getString(data, "script", out script);
		getString(data, "sprite", out sprite);
		getString(data, "gibSheet", out gibSheet);
		getString(data, "deathSound", out deathSound);
		if (!getVector2(data, "size", out size))
			size = Vector2.one;
		getInt(data, "health", out Health);
		if (Health <= 0)
			Health = 10;
		if (!getFloat(data, "maxSpeed", out maxSpeed))
			maxSpeed = 5f;
		if (!getFloat(data, "jumpPower", out jumpPower))
			jumpPower = 20f;
		if (!getFloat(data, "aggroRange", out aggroRange))
			aggroRange = 20f;
		if (!getInt(data, "factionID", out factionID))
			factionID = 2;
		getBoolean(data, "docile", out docile);
		getBoolean(data, "ignoreGravity", out ignoreGravity);
		getBoolean(data, "ignoreTerrain", out ignoreTerrain);
		getInt(data, "attackDamage", out attackDamage);
		getInt(data, "contactDamage", out contactDamage);
		getInt(data, "contactPlaceableDamage", out contactPlaceableDamage);
		getEnum(data, "attackDamageType", out attackDamageType);
		getEnum(data, "contactPlaceableDamageType", out contactPlaceableDamageType);
		if (data.Keys.Contains("animations"))
			foreach (string key in data["animations"].Keys)
			{
				JsonData a = data["animations"][key];
				int frames;
				float frameTime;
				bool once;
				getInt(a, "frames", out frames);
				if (!getFloat(a, "frameTime", out frameTime))
					frameTime = 0.1f;
				getBoolean(a, "once", out once);
				animations[key] = new Animation(new AnimationSheet(key, 0, 0, "center"), frameTime, Animation.ToFrom(0, System.Math.Max(frames, 1) - 1), !once);
			}
	}
}
