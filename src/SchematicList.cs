using System.Collections.Generic;

/// <summary>The schematics (recipe GUIDs) a player has learnt (Container.schematicList).</summary>
public class SchematicList
{
	private readonly PlayerEntity player;
	public List<string> known = new List<string>();

	public SchematicList(PlayerEntity player)
	{
		this.player = player;
	}

	/// <summary>Learns it (true when it was new); notify tells the crafting page ("Schematic.Learned").</summary>
	public bool Learn(string guid, bool notify)
	{
		if (known.Contains(guid))
			return false;
		known.Add(guid);
		if (notify && player.IsLocal && UIManager.v != null)
			UIManager.v.TriggerEvent("Schematic.Learned", guid);
		return true;
	}
}
