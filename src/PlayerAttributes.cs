using System.Globalization;
using System.Text;
using LitJson;

/// <summary>
/// One value for each PlayerAttribute. A new set is all zeros (as the bonuses of an upgrade or a
/// piece of gear are); CreateDefaults gives a new player's values. Setting a value that differs
/// raises onChanged with the old and the new value.
/// </summary>
public class PlayerAttributes
{
	public const int COUNT = (int)PlayerAttribute.Count;

	/// <summary>Display names by attribute index: the enum names with spaces ("Inventory Size").</summary>
	public static readonly string[] attributeName;

	private readonly float[] values = new float[COUNT];

	public event System.Action<PlayerAttribute, float, float> onChanged;

	static PlayerAttributes()
	{
		attributeName = new string[COUNT];
		for (int i = 0; i < COUNT; i++)
		{
			string raw = ((PlayerAttribute)(byte)i).ToString();
			StringBuilder sb = new StringBuilder();
			for (int c = 0; c < raw.Length; c++)
			{
				bool wordStart = c > 0 && char.IsUpper(raw[c]) && (char.IsLower(raw[c - 1]) || (c + 1 < raw.Length && char.IsLower(raw[c + 1]) && char.IsUpper(raw[c - 1])));
				if (wordStart)
					sb.Append(' ');
				sb.Append(raw[c]);
			}
			attributeName[i] = sb.ToString();
		}
	}

	/// <summary>The value of an attribute; Count and unknown values read 0 and can't be set.</summary>
	public float this[PlayerAttribute attribute]
	{
		get
		{
			int index = (int)attribute;
			return index >= 0 && index < COUNT ? values[index] : 0f;
		}
		set
		{
			int index = (int)attribute;
			if (index < 0 || index >= COUNT)
				return;
			float old = values[index];
			if (old == value)
				return;
			values[index] = value;
			if (onChanged != null)
				onChanged(attribute, old, value);
		}
	}

	/// <summary>The value as the UI shows it: whole numbers without decimals, others with up to two.</summary>
	public string Get(PlayerAttribute attribute)
	{
		if ((int)attribute < 0 || (int)attribute >= COUNT)
			return string.Empty;
		return this[attribute].ToString("0.##", CultureInfo.InvariantCulture);
	}

	/// <summary>Adds every value of other (times sign) to this set, raising onChanged for each change.</summary>
	public void Add(PlayerAttributes other, float sign = 1f)
	{
		if (other == null)
			return;
		for (int i = 0; i < COUNT; i++)
		{
			if (other.values[i] != 0f)
				this[(PlayerAttribute)(byte)i] += other.values[i] * sign;
		}
	}

	/// <summary>A new player's attributes.</summary>
	public static PlayerAttributes CreateDefaults()
	{
		PlayerAttributes a = new PlayerAttributes();
		a.values[(int)PlayerAttribute.Health] = 100f;
		a.values[(int)PlayerAttribute.Energy] = 100f;
		a.values[(int)PlayerAttribute.Shield] = 25f;
		a.values[(int)PlayerAttribute.HealthRegen] = 1f;
		a.values[(int)PlayerAttribute.EnergyRegen] = 5f;
		a.values[(int)PlayerAttribute.ShieldRegen] = 2f;
		a.values[(int)PlayerAttribute.Speed] = 8f;
		a.values[(int)PlayerAttribute.Jump] = 22f;
		a.values[(int)PlayerAttribute.JetpackThrust] = 90f;
		a.values[(int)PlayerAttribute.JetpackSpeed] = 8f;
		a.values[(int)PlayerAttribute.InventorySize] = 32f;
		a.values[(int)PlayerAttribute.Kits] = 1f;
		// A percentage of the pick's dig speed (ToolPick).
		a.values[(int)PlayerAttribute.DigRateModifier] = 100f;
		a.values[(int)PlayerAttribute.DigRange] = 5f;
		a.values[(int)PlayerAttribute.BuildRange] = 5f;
		a.values[(int)PlayerAttribute.CriticalDamage] = 1.5f;
		a.values[(int)PlayerAttribute.AttackSpeed] = 1f;
		a.values[(int)PlayerAttribute.ReloadSpeed] = 1f;
		a.values[(int)PlayerAttribute.CraftSpeed] = 1f;
		a.values[(int)PlayerAttribute.CraftCost] = 1f;
		a.values[(int)PlayerAttribute.ScienceXPModifier] = 1f;
		a.values[(int)PlayerAttribute.ResearchXPModifier] = 1f;
		a.values[(int)PlayerAttribute.LightRadius] = 6f;
		a.values[(int)PlayerAttribute.VehicleSpeed] = 1f;
		return a;
	}

	/// <summary>
	/// Reads an object of attribute names and values, e.g. "attributes": { "Health": 10, "Speed": 0.5 };
	/// unknown names are skipped. A missing key gives an all-zero set.
	/// </summary>
	public static PlayerAttributes FromJson(JsonData data, string key)
	{
		PlayerAttributes a = new PlayerAttributes();
		if (data == null || !data.IsObject || !data.Keys.Contains(key) || data[key] == null || !data[key].IsObject)
			return a;
		JsonData obj = data[key];
		foreach (string name in obj.Keys)
		{
			PlayerAttribute attribute;
			float value;
			if (System.Enum.TryParse<PlayerAttribute>(name, true, out attribute) && attribute != PlayerAttribute.Count && TangibleData.getFloat(obj, name, out value))
				a.values[(int)attribute] = value;
		}
		return a;
	}
}
