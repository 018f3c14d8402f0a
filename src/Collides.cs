/// <summary>How an entity answers a push: Fixed ones are not moved by others.</summary>
public enum Collides
{
	Normal, Fixed
}
