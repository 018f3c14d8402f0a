/*
 * Runs a short chat sequence after the player activates the pet. Activation sets a step counter to
 * zero and plays a bark animation if the pet has one. Update then advances one step every two
 * seconds while the counter is below ten. Step one reports the owner's position and a depth
 * percentile. Step three gives either a hint about the placeable the owner occupies or a list of
 * nearby ore types, chosen by the pet's "chatType" setting. Steps four and five switch to the end
 * animation, and the other steps stay silent as pauses.
 */
using System.Collections.Generic;

[Factory("Holopets","DepthInfo")]
public class HolopetDepthInfo: ScriptedEntityBehaviour
{
	private Holopet pet;
	/// <summary>
	/// Starting above lastChat keeps the pet silent until it is first activated.
	/// </summary>
	private int chatIndex = 100;
	/// <summary>
	/// Steps run while chatIndex is below 10, so each activation gives at most ten DoChat calls.
	/// Activating again in the middle restarts the sequence.
	/// </summary>
	private int lastChat = 10;
	private Timer chatTimer = new Timer(2);
	
	public override void init()
	{
		pet = (Holopet)scriptedEntity;
	}
	
	public override void update()
	{
		if (chatIndex < lastChat)
		{
			// OnActivated does not reset chatTimer, so step one fires on the next update if the
			// timer has already run out.
			if (chatTimer.expired())
			{
				chatTimer.reset();
				DoChat();
				
			}
		}
	}
	
	public override void OnActivated(PlayerEntity activator)
	{
		chatIndex = 0;
		
		if (pet.anims.ContainsKey("ActiveBark"))
		{
			pet.currentAnim = pet.anims["ActiveBark"];
		}
	}
	
	private void DoChat()
	{
		int chatOption = pet.data.GetCustomInt("chatType");
		
		chatIndex++;
		
		switch(chatIndex)
		{
			case 1:
				// The depth percentile scales y against 8000; for example, y = 2000 gives
				// (int)(2000*100/8000) = 25.
				pet.Chat.Speak(string.Format("Atmosphere scan complete. You are {0}m east, {1}m above terrain. Depth percentile: {2}%.", (int)pet.owner.pos.x, (int)pet.owner.pos.y, (int)(pet.owner.pos.y * 100.0f / 8000.0f)));
				break;
			case 3:
			// A chatType of 1 gives a placeable hint and 2 gives an ore scan; any other value says
			// nothing at this step.
			switch (chatOption)
			{
				case 1:
					string helpResult = NearHelp();
					// Nothing is said when the occupied placeable has no known script or crafting
					// type.
					if (helpResult!=string.Empty)
					{
						pet.Chat.Speak( helpResult );
					}
				break;
				case 2:
					string oresResult = NearOres();
					if (oresResult == string.Empty)
					{
						pet.Chat.Speak("Nothing special to report.");
					}
					else
					{
						pet.Chat.Speak("Resource scan detects: " + oresResult);
					}
				break;
			}
			break;
			case 4:
			case 5:
				// Two steps set the end animation, if the pet has one.
				if (pet.anims.ContainsKey("ActiveBarkEnd"))
				{
					pet.currentAnim = pet.anims["ActiveBarkEnd"];
				}
			break;
		}
	}

	private string	NearOres() 
	{
		// Scans a 70 by 70 square whose corner is 35 left of and 35 below the pet: a pet at
		// (100,50) covers x 65..134 and y 15..84.
		Point origin = new Point((int)scriptedEntity.pos.x - 35, (int)scriptedEntity.pos.y - 35);

		TerrainType foreground;
		TerrainType background;

		List<TerrainType> oreList = new List<TerrainType>();
		
		for (int x = origin.x; x < (origin.x + 70); x++)
		{
			for (int y = origin.y; y < (origin.y + 70); y++)
			{
				foreground = scriptedEntity.EOSWorld.GetForeground(x, y);
				background = scriptedEntity.EOSWorld.GetBackground(x, y);

				// A cell counts if its foreground, or else its background, is a natural tile of a
				// listed type; the continue skips the background once the foreground has matched.
				if (TileRules.IsNatural(foreground))
				{
					if (foreground==TerrainType.Ice || foreground==TerrainType.Biomass || foreground==TerrainType.DarkMatter || foreground==TerrainType.Aluminum || foreground==TerrainType.Titanium || foreground==TerrainType.Uranium || foreground==TerrainType.Radium || foreground==TerrainType.Promethium || foreground==TerrainType.Chromium || foreground==TerrainType.Cardice)
					{
						if (!oreList.Contains(foreground))
						{
							// Each type is listed once, in the order it is first found.
							oreList.Add(foreground);
						}
						continue;
					}
				}
				
				if (TileRules.IsNatural(background))
				{
					if (background==TerrainType.Ice || background==TerrainType.Biomass || background==TerrainType.DarkMatter || background==TerrainType.Aluminum || background==TerrainType.Titanium || background==TerrainType.Uranium || background==TerrainType.Radium || background==TerrainType.Promethium || background==TerrainType.Chromium || background==TerrainType.Cardice)
					{
						if (!oreList.Contains(background))
						{
							oreList.Add(background);
						}
						continue;
					}
				}
			}
		}
		
		if (oreList.Count==0)
		{
			return string.Empty;
		}
		
		string oreString = string.Empty;
		
		for (int i=0;i<oreList.Count;i++)
		{
			oreString += oreList[i] + ", ";
		}
		
		// Drops the trailing ", " separator; the names come from the enum values' string form.
		return oreString.Substring(0,oreString.Length-2);
	}
	private string	NearHelp() 
	{
		string helpResult = string.Empty;
		
		// Only the first occupied placeable is checked.
		List<Placeable> placeables = pet.owner.occupyingPlaceables;
		
		// Only placeables[0] is examined, and with no placeables the empty string is returned.
		if (placeables.Count > 0)
		{
			if (placeables[0].data.placeableScript !=null)
			{
				switch(placeables[0].data.placeableScript)
				{
					case "Drill":
						helpResult = "Drill detected. Try drilling full height columns for added profits.";
						break;
						
					case "Teleporter":
						helpResult = "Teleporter detected. Set-up near your destination for quick-travel.";
						break;
						
					case "Manufacturer":
						helpResult = "Manufacturbator Device detected. (There isn't a sex joke anywhere here)";
						break;
						
					case "Smelter":
						helpResult = "Smelter detected. Load with ore, add fuel and wait a while.";
						break;
						
					case "Cooker":
						helpResult = "Cooker detected. Supply ash, grease and cactus jelly and who knows what will happen?";
						break;
				}
			}
			
			// Crafting stations are matched by their data type only when the script name gave no
			// hint.
			if (helpResult == string.Empty)
			{
				if (placeables[0].data.type == "RecipeCraft" || placeables[0].data.type == "EntityCraft")
				{
					helpResult = "Recipe crafter detected. Open it and press 'E' and hold it down until you get the recipe you want.";
				}
			}
		}
		
		return helpResult;
	}
}
