/*
 * When activated by the server or offline, it tops up partial stacks in nearby unopened chests
 * with matching items from the activator's inventory. It collects Chest scripts through an area
 * query around this placeable. For each eligible chest slot it scans the inventory up to the
 * player's InventorySize attribute. Matching items that are on the toolbar are left in place and
 * only named in a banner for the local player.
 */
using UnityEngine;

[FactoryAttribute("Placeables", "ChestDeposit")]
public class ChestDeposit: PlaceableScript
{
	int radius = 15;

	public override void OnActivate(PlayerEntity activator)
	{
		if (gc.net.IsClient) {
			return;
		}
	
		System.Collections.Generic.List<Chest> nearChests = new System.Collections.Generic.List<Chest>();
		
		// The query starts radius tiles left of this placeable's first tile and one row above it,
		// with extents radius*2 and 2.
		placeable.world.GetPlaceablesInAreaStep(placeable.area[0].x - radius, placeable.area[0].y - 1, radius*2, 2, (Placeable chest) =>
		                                        {
			if (chest.data.type == "Chest") {
				Chest chestScript = ((Chest)chest.script);
				if (chestScript != null) {
					nearChests.Add(chestScript);
				}
			}
		});
		
		System.Collections.Generic.List<Item> updatedItems = new System.Collections.Generic.List<Item>();
		
		for (int c=0; c<nearChests.Count; c++) {

			Chest chest = nearChests[c];
			// Chests that someone has open are skipped.
			if (chest.Opener != null) {
				continue;
			}

			// Only active slots are considered; empty, unique and non-stacking items (maxStack ≤
			// 1) are skipped, along with stacks that hold zero charges or are already full.
			for (int s=0; s<chest.sack.activeCount; s++) {
			
				if (chest.sack[s].isEmpty())
					continue;
				
				if (chest.sack[s].Unique) 
					continue;
			
				int max = chest.sack[s].getTangibleData().maxStack;
				if (max <= 1)
					continue;
			
				if (chest.sack[s].Charges == 0 || chest.sack[s].Charges >= max)
					continue;
			
				for (int p=0; p<activator.Stats.attributes[PlayerAttribute.InventorySize]; p++) {
				
					if (activator.Container.inventory[p].isEmpty())
						continue;
				
					if (chest.sack[s].Equals(activator.Container.inventory[p])) {
						// Toolbar items are not moved, only recorded once for the banner.
						if (activator.Container.toolbar.GetToolbarReference(activator.Container.inventory[p]) != -1) {
							if (!updatedItems.Contains(activator.Container.inventory[p])) {
								updatedItems.Add(activator.Container.inventory[p]);
							}
						}
						else {
						
							// Example: maxStack 99, chest 90, inventory 20 moves 9 and leaves 11;
							// an inventory slot that reaches 0 is emptied.
							int count = Mathf.Min(max - chest.sack[s].Charges, activator.Container.inventory[p].Charges);
						
							activator.Container.inventory[p].Charges -= count;
							if (activator.Container.inventory[p].Charges <= 0) {
								activator.Container.inventory[p].Empty(true);
							}
							chest.sack[s].Charges += count;
						}
					}
				}
			}
		}
		if (updatedItems.Count > 0 && EGame.i.getLocalPlayer() == activator) {
			string depositedNames = "Depositing... \n";
			for (int a=0; a<updatedItems.Count; a++) {
				depositedNames += updatedItems[a].getTangibleData().name + ", ";
			}
			// Substring trims the trailing ", " after the last name.
			BannerTextUIAPI.AddCenterBannerText(depositedNames.Substring(0, depositedNames.Length-2), "close");
		}
	}
}
