/// <summary>Pivot names of animation sheets by kind of sprite.</summary>
public static class SpriteType
{
	public const string Projectile = "center";
}
