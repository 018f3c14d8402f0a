/// <summary>
/// Builds holopets by creating a fresh behaviour from the "Holopets" factory under the data's
/// "behaviour" name, then spawning a Holopet entity that carries the owner, the data and that
/// script.
/// </summary>
public class HolopetFactory
{
	private Factory<string,ScriptedEntityBehaviour> factory;
	
	public HolopetFactory ()
	{
		factory = new Factory<string, ScriptedEntityBehaviour>("Holopets");
	}

	public Holopet Create(HolopetData data, PlayerEntity owner, World world, float x, float y)
	{
		ScriptedEntityBehaviour behaviour = null;
		factory.Create(data.behaviour, out behaviour);
		
		Holopet newPet = (Holopet)world.spawnEntity(EntityType.Holopet,x,y,new HolopetSettings(){owner = owner, data = data, script = behaviour});
		
		return newPet;
	}
}
