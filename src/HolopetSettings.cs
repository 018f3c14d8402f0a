/// <summary>What a Holopet is spawned with (HolopetFactory, World.spawnEntity): its owner, data and script.</summary>
public class HolopetSettings
{
	public PlayerEntity owner;
	public HolopetData data;
	public ScriptedEntityBehaviour script;
}
