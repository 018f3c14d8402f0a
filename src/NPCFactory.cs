/// <summary>
/// Builds NPC entities from NPCData. It looks up a script behaviour by the data's behaviour key in
/// the "NPCs" factory and spawns an npc entity with it at the given point. The entity is tagged
/// with the world's ID and, on a server, registered with the network; CreateScriptBehaviour returns
/// null for an unknown key.
/// </summary>
public class NPCFactory
{
	private Factory<string, ScriptedEntityBehaviour> factory;

	public NPCFactory()
	{ factory = new Factory<string, ScriptedEntityBehaviour>("NPCs"); }

	public NPC Create( NPCData data, World world, float x, float y )
	{
		ScriptedEntityBehaviour script = null;

		if( data == null )
		{ return null; }

		factory.Create( data.behaviour, out script );

		NPC npc = (NPC)world.spawnEntity( EntityType.npc, x, y, new ScriptedEntitySettings(){ data = data, script = script } );

		npc.info.worldID = world.worldID;

		if( gc.net.IsServer )
		{ gc.net.RegisterSubject( npc ); }

		return npc;
	}

	public ScriptedEntityBehaviour CreateScriptBehaviour( string behaviour )
	{
		ScriptedEntityBehaviour script = null;

		if( !factory.Create( behaviour, out script ) )
		{ return null; }

		return script;
	}
}
