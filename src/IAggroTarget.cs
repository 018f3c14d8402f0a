using UnityEngine;

/// <summary>Something a creature can hate: an entity (or a placeable, whose UID is not -1).</summary>
public interface IAggroTarget
{
	Vector2 GetPosition();
	bool IsTargetable();
	/// <summary>The entity, or null for a target that is no entity.</summary>
	EoSEntity GetEoSEntity();
	int GetFactionID();
	/// <summary>-1 for a target that is no placeable.</summary>
	int GetPlaceableUID();
}
