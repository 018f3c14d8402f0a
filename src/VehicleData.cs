using System.Reflection;
using LitJson;
using UnityEngine;

/// <summary>
/// A rideable vehicle ("type": "vehicle"): its "script" (Factory "Vehicle": ChickenMech,
/// DefenceMech), "sprite", "size", "animations" (see AnimationInfo), where the rider sits
/// ("pilotOffset" from the vehicle's top middle), its health, energy and what moving and the
/// jetpack cost of it each second, how it moves ("vehicleAccel", "vehicleMaxVel",
/// "vehicleFriction", "gravityFactor", "jumpAccel", "jetPackAccel", "maxJetPackCharges"), the
/// "damage" of its weapon, its sounds (SoundData GUIDs; empty: none) and its script's settings
/// ("customData"). Each field is read by its name.
/// </summary>
[FactoryAttribute("Tangibles", "vehicle")]
public class VehicleData : TangibleData
{
	public string script, sprite, deathSound, endSound, impactSound, jetPackSound, jumpSound, landSound, loopSound, startSound;
	public int damage = 10, maxHealth = 100, maxEnergy = 100, runningFuelCost = 1, jetPackFuelCost = 2, maxJetPackCharges = 10;
	public float gravityFactor = 1f, vehicleFriction = 5f, jumpAccel = 20f, jetPackAccel = 80f;
	public Vector2 size = new Vector2(2f, 2f), pilotOffset = new Vector2(0f, -1f), vehicleAccel = new Vector2(40f, 0f), vehicleMaxVel = new Vector2(8f, 30f);
	public AnimationInfo[] animations;

	public VehicleData(JsonData json) : base(json)
	{
		foreach (FieldInfo f in typeof(VehicleData).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
		{
			string s;
			int i;
			float x;
			Vector2 v;
			if (f.FieldType == typeof(string))
				f.SetValue(this, getString(json, f.Name, out s) ? s : string.Empty);
			else if (f.FieldType == typeof(int) && getInt(json, f.Name, out i))
				f.SetValue(this, i);
			else if (f.FieldType == typeof(float) && getFloat(json, f.Name, out x))
				f.SetValue(this, x);
			else if (f.FieldType == typeof(Vector2) && getVector2(json, f.Name, out v))
				f.SetValue(this, v);
		}
		getAnimations(json, "animations", out animations);
	}

	/// <summary>The [x, y] of that key in its "customData" (zero when absent).</summary>
	public Vector2 GetCustomVector2(string key)
	{
		Vector2 value;
		getVector2(rootJson.Keys.Contains("customData") ? rootJson["customData"] : null, key, out value);
		return value;
	}
}
