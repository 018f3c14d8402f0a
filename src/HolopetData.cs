using UnityEngine;
using LitJson;

/// <summary>
/// A holopet item ("type": "tangible_gear_pet", which the gear's pet slot takes): its "behaviour"
/// (the Factory "Holopets" script of the pet it spawns), "sprite", "animations", "colliderSize",
/// the "attributes" shown in its tooltip and its script's settings in "customData".
/// </summary>
[Factory("Tangibles", "holopet")]
[Factory("Tangibles", "tangible_gear_pet")]
public class HolopetData : TangibleData
{
	public string behaviour;
	public string sprite;
	public AnimationInfo[] animations;
	public Vector2 animFrames;
	public Vector2 colliderSize;
	public PlayerAttributes attributes;
	public string actionGUID;
	
	public HolopetData(JsonData json) : base(json)
	{
		
		TangibleData.getString( rootJson, "behaviour" ,out behaviour);
		TangibleData.getString( rootJson, "actionGUID" ,out actionGUID);
		TangibleData.getAnimations( rootJson, "animations", out animations);
		TangibleData.getString( rootJson, "sprite" ,out sprite);
		TangibleData.getVector2( rootJson, "animFrames", out animFrames);
		TangibleData.getPlayerAttributes(rootJson,"attributes", out attributes);
		
		if (!TangibleData.getVector2( rootJson, "colliderSize", out colliderSize))
		{
			colliderSize = Vector2.one;
		}
		itemDefine = "HolopetDefine";
	}
	
	protected override ElementLayout	_GetToolTip(Item item, bool addIcon)
	{
		ElementLayout layout = base._GetToolTip(item, addIcon);
		
		HolopetData data = item.getTangibleData() as HolopetData;
		PlayerAttributes attribs = data.attributes;

		// Lists only the non-zero attributes, by index 0 to 48 of PlayerAttribute.
		for (int i = 0; i < PlayerAttributes.COUNT; i++)
		{
			PlayerAttribute attribute = (PlayerAttribute)i;
			if (attribs[attribute] != 0)
			{
				layout.AddAttribute(PlayerAttributes.attributeName[i], attribs.Get(attribute), null);
			}
		}
        
		return layout;
	}
}
