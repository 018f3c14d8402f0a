using System.Collections.Generic;

/// <summary>
/// The placeables whose script is universal (IsUniversalPlaceable: command centers, teleporter
/// pads), in every world, by data GUID, so any of them can list and reach the others.
/// </summary>
public class UniversalPlaceables
{
	private readonly Dictionary<string, List<Placeable>> byGUID = new Dictionary<string, List<Placeable>>();

	public void Add(Placeable placeable)
	{
		List<Placeable> list;
		if (!byGUID.TryGetValue(placeable.data.guid, out list))
			byGUID[placeable.data.guid] = list = new List<Placeable>();
		if (!list.Contains(placeable))
			list.Add(placeable);
	}

	public void Remove(Placeable placeable)
	{
		List<Placeable> list;
		if (byGUID.TryGetValue(placeable.data.guid, out list))
			list.Remove(placeable);
	}

	/// <summary>Those of that data GUID, in the order they were placed; null when there never was one.</summary>
	public List<Placeable> GetPlaceables(string guid)
	{
		List<Placeable> list;
		return guid != null && byGUID.TryGetValue(guid, out list) ? list : null;
	}
}
