/// <summary>Who gets a network subject's messages: World, the players in its world.</summary>
public enum NetworkScope
{
	World
}
