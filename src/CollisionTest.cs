/// <summary>Whether the tile at x, y of the foreground (or background) stops a ray (CollisionMap.raycastTest).</summary>
public delegate bool CollisionTest(bool foreground, int x, int y);
