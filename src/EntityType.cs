/// <summary>The entity type ids (Entity.entityTypeID; the Factory "Entities" names).</summary>
public static class EntityType
{
	public const byte Player = 2, Projectile = 3, Item = 4, Creature = 5, npc = 6, Holopet = 7, Vehicle = 8, Pawn = 12;
}
