/*
 * Builds a particle emitter template from JSON by reflection: the constructor walks the class's
 * public fields and, wherever the JSON has a non-null key of the exact same name, converts that
 * value by the field's type. A missing or null key leaves the field's initializer default. Enum
 * names are matched ignoring case.
 */
using System.Reflection;
using LitJson;
using UnityEngine;

/// <summary>
/// A particle emitter's template ("type": "particleemitter"). Each field is read from the key of
/// its own name: numbers, booleans and strings as they are, vectors [x, y], colours
/// [r, g, b, a] (0..1; particleLight 0..255), frameIndexes [n, ...], particleAnimationType by name.
/// </summary>
[FactoryAttribute("Tangibles", "particleemitter")]
public class ParticleEmitterData : TangibleData
{
	public float emitterLife, spawnRate, spawnRateVar, spawnSpeed, spawnSpeedVar, spawnDirection, spawnDirectionVar;
	public float spawnRotation, spawnRotationVar, deltaRotation, deltaRotationVar, spawnAlpha = 1f, deathAlpha;
	public float lifeTime = 1f, lifeTimeVar, scale = 1f, scaleVar, deltaScale, spawnRange, spawnRangeVar;
	public float bounciness, minBounceVelocity, gravity, friction;
	public bool physicsSimulated;
	public string sprite, shader;
	public Vector2 acceleration, physicsSize = new Vector2(0.1f, 0.1f), animationFrames = Vector2.one;
	public Color colorMin = Color.white, colorMax = Color.white;
	public Color32 particleLight;
	public ParticleAnimationType particleAnimationType;
	public int[] frameIndexes = new int[] { 0 };

	public ParticleEmitterData(JsonData data) : base(data)
	{
		foreach (FieldInfo field in typeof(ParticleEmitterData).GetFields())
		{
			if (!data.Keys.Contains(field.Name) || data[field.Name] == null)
				continue;
			JsonData v = data[field.Name];
			System.Type t = field.FieldType;
			float f;
			// Read for every field; floats take it directly, and a non-boolean value for a bool
			// field counts as true when nonzero (0 gives false, 2 gives true).
			getFloat(data, field.Name, out f);
			if (t == typeof(float))
				field.SetValue(this, f);
			else if (t == typeof(bool))
				field.SetValue(this, v.IsBoolean ? (bool)v : f != 0);
			else if (t == typeof(string))
				field.SetValue(this, v.ToString());
			else if (t == typeof(ParticleAnimationType))
				field.SetValue(this, System.Enum.Parse(t, v.ToString(), true));
			else if (v.IsArray)
			{
				// Padded to at least four so the fixed n[0]..n[3] reads below stay in range;
				// absent slots read 0. For a Color, [0.5, 1] gives (0.5, 1, 0, 1), since alpha
				// defaults to 1 unless a fourth value is given.
				float[] n = new float[System.Math.Max(v.Count, 4)];
				for (int i = 0; i < v.Count; i++)
					n[i] = float.Parse(v[i].ToJson(), System.Globalization.CultureInfo.InvariantCulture);
				// An int[] field is cut back to v.Count, so [3, 5] yields {3, 5} without the
				// padding zeros.
				if (t == typeof(Vector2))
					field.SetValue(this, new Vector2(n[0], n[1]));
				else if (t == typeof(Color))
					field.SetValue(this, new Color(n[0], n[1], n[2], v.Count > 3 ? n[3] : 1f));
				else if (t == typeof(Color32))
					field.SetValue(this, new Color32((byte)n[0], (byte)n[1], (byte)n[2], (byte)(v.Count > 3 ? n[3] : 255)));
				else if (t == typeof(int[]))
					field.SetValue(this, System.Array.ConvertAll(n, x => (int)x)[..v.Count]);
			}
		}
	}
}
