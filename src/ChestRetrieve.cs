/*
 * The reverse of ChestDeposit: it pulls charges from nearby unopened chests into matching partial
 * inventory stacks, using the same area query and skips. Each chest stack keeps at least one
 * charge.
 */
using UnityEngine;

[FactoryAttribute("Placeables", "ChestRetrieve")]
public class ChestRetrieve : PlaceableScript
{
	int radius = 15;

	public override void OnActivate(PlayerEntity activator)
	{
		if (gc.net.IsClient) {
			return;
		}
		
		System.Collections.Generic.List<Chest> nearChests = new System.Collections.Generic.List<Chest>();

		placeable.world.GetPlaceablesInAreaStep(placeable.area[0].x - radius, placeable.area[0].y - 1, radius*2, 2, (Placeable chest) =>
		{
			if (chest.data.type == "Chest") {
				Chest chestScript = ((Chest)chest.script);
				if (chestScript != null) {
					nearChests.Add(chestScript);
				}
			}
		});

		for (int c=0; c<nearChests.Count; c++) {
				
			Chest chest = nearChests[c];
			if (chest.Opener != null) {
				continue;
			}
				
			for (int s=0; s<chest.sack.activeCount; s++) {

				if (chest.sack[s].isEmpty())
					continue;
					
				if (chest.sack[s].Unique)
					continue;
				
				// Stacks of one charge or fewer are skipped, since one charge always stays in the
				// chest.
				if (chest.sack[s].Charges <= 1)
					continue;
				
				int max = chest.sack[s].getTangibleData().maxStack;
				
				for (int p=0; p<activator.Stats.attributes[PlayerAttribute.InventorySize]; p++) {
					
					// Inventory slots with zero charges or a full stack are skipped, so only
					// existing partial stacks grow.
					if (activator.Container.inventory[p].Charges == 0 || activator.Container.inventory[p].Charges >= max)
						continue;
					
					if (chest.sack[s].Equals(activator.Container.inventory[p])) {
			
						// Example: maxStack 50, inventory 45, chest 10 gives min(5, 9) = 5, and
						// the chest keeps 5.
						int count = Mathf.Min(max - activator.Container.inventory[p].Charges, chest.sack[s].Charges - 1);
						chest.sack[s].Charges -= count;
						if (chest.sack[s].Charges <= 0) {
							chest.sack[s].Empty(true);
						}
						activator.Container.inventory[p].Charges += count;
					}
				}
			}
		}
	}
}
