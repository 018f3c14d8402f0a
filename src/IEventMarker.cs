using UnityEngine;

/// <summary>Something the event markers can point at (a placeable, an entity): where it is.</summary>
public interface IEventMarker
{
	Vector2 GetPosition();
}
