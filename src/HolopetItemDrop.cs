/// <summary>
/// On any machine that is not a client, drops one item of the "ItemDropGUID" tangible at the pet
/// every "ItemDropInterval" (300 when that is zero). The first check comes after 10.0, and with no
/// GUID the pet checks again every 300.
/// </summary>
[Factory("Holopets","ItemDrop")]
public class HolopetItemDrop : ScriptedEntityBehaviour
{
	private Holopet pet;
	
	private	Timer dropTimer = new Timer(10.0);
	
	public override void init()
	{
		pet = (Holopet)scriptedEntity;
	}
	
	public override void update()
	{
		if (gc.net.IsClient)
		{
			return;
		}
		
		if (!dropTimer.expired())
		{
			return;
		}
		
		string customItemGUID = pet.holopetData.GetCustomString("ItemDropGUID");
		
		if (customItemGUID == string.Empty)
		{
			dropTimer.set (300.0);
			
			return;
		}
		
		int customInterval = pet.holopetData.GetCustomInt("ItemDropInterval");
		
		if (customInterval == 0)
		{
			customInterval = 300;
		}
		
		dropTimer.set (customInterval);
		
		var item = new Item() { TangibleGUID = customItemGUID, Charges = 1 };
		WorldItem.CreateWorldItem( pet.pos.x, pet.pos.y, pet.currentWorld, item );
	}
}
