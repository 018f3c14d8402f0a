/// <summary>What a creature tells its onEntityEvent handlers: it was murdered (parameter: the killer), it left the world.</summary>
public enum EntityEvent
{
	murdered, kill
}
