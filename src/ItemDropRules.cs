/*
 * Decides what happens when an item is dragged from one slot to another or quick-equipped, and
 * carries out the move. OnDrop first rejects crafting and no-drop cases, then asks
 * ValidateDropToSlot, which uses ValidateGear and CheckOutfitStation. It then routes the move by
 * slot type to OnSwapAndMerge, a one-charge split, or a toolbar update. When the
 * toolbarInInventory setting is on, toolbar slot k is backed by inventory slot inventorySlots[k],
 * so toolbar drops swap those inventory slots. OnEquipItem sends an item to a chest, the
 * inventory, a gear slot or the toolbar without a drag. Every rejected drop calls RefreshIcon on
 * the source so the dragged icon returns to its slot.
 */
using UnityEngine;

public class ItemDropRules
{
    public static void OnDrop(ItemSlot sourceSlot, ItemSlot targetSlot)
    {
        // Dropping a slot onto itself does nothing, and the icon is not refreshed either.
        if (sourceSlot == targetSlot)
            return;

        // An item from a crafting slot can only go into an empty slot. Otherwise it snaps back.
        if (sourceSlot.SlotType == SlotType.Crafting && !targetSlot.Item.isEmpty())
        {
            sourceSlot.RefreshIcon();
            return;
        }

        // A no-drop item may only move into inventory, gear, toolbar or trash slots.
        if (!sourceSlot.Item.isEmpty() && sourceSlot.Item.getTangibleData().noDrop &&
            targetSlot.SlotType != SlotType.Inventory &&
            targetSlot.SlotType != SlotType.Gear &&
            targetSlot.SlotType != SlotType.Toolbar &&
            targetSlot.GameSlot != GameSlot.Trash)
        {
            sourceSlot.RefreshIcon();
            return;
        }

        // This is the reverse case. A swap would move the target's no-drop item into the source
        // slot, so the source slot must also be inventory, gear, toolbar or trash.
        if (!targetSlot.Item.isEmpty() && targetSlot.Item.getTangibleData().noDrop &&
            sourceSlot.SlotType != SlotType.Inventory &&
            sourceSlot.SlotType != SlotType.Gear &&
            sourceSlot.SlotType != SlotType.Toolbar &&
            sourceSlot.GameSlot != GameSlot.Trash)
        {
            sourceSlot.RefreshIcon();
            return;
        }

        if (ValidateDropToSlot(sourceSlot, targetSlot))
        {
            if (targetSlot.SlotType == SlotType.Toolbar)
            {
                // Here the toolbar only mirrors inventory slots, so the move is done on the
                // backing inventory slots and never merges stacks.
                if (EGame.i.getSettings().toolbarInInventory == true)
                {
                    int sourceToolbarIndex = 0;
                    // This is the position of the target slot within SlotInfo.toolbarSlots. It
                    // indexes the matching entry in SlotInfo.inventorySlots.
                    int targetToolbarIndex = SlotInfo.GetGameSlotIndex(targetSlot.GameSlot, SlotInfo.toolbarSlots);
                    if (sourceSlot.SlotType == SlotType.Toolbar)
                    {
                        sourceToolbarIndex = SlotInfo.GetGameSlotIndex(sourceSlot.GameSlot, SlotInfo.toolbarSlots);
                        // A toolbar-to-toolbar drag swaps the two inventory slots behind toolbar
                        // positions sourceToolbarIndex and targetToolbarIndex.
                        var sourceInventorySlot = ItemSlot.GetSlots(SlotInfo.inventorySlots[sourceToolbarIndex]);
                        var targetInventorySlot = ItemSlot.GetSlots(SlotInfo.inventorySlots[targetToolbarIndex]);

                        ItemDropRules.OnSwapAndMerge(false, sourceInventorySlot[0], targetInventorySlot[0]);
                    }
                    if (sourceSlot.SlotType == SlotType.Inventory)
                    {
                        var targetInventorySlot = ItemSlot.GetSlots(SlotInfo.inventorySlots[targetToolbarIndex]);
                        // An inventory item dropped on toolbar position k is swapped with
                        // inventory slot k, so it becomes the item shown at that position.
                        ItemDropRules.OnSwapAndMerge(false, sourceSlot, targetInventorySlot[0]);
                    }
                }
                else
                {
                    if (sourceSlot.SlotType == SlotType.Toolbar)
                    {
                        ItemDropRules.OnSwapAndMerge(false, sourceSlot, targetSlot);
                    }
                    else
                    {
                        // The toolbar slot takes the source item. The source slot is not emptied
                        // here, only redrawn.
                        targetSlot.Item.Set(sourceSlot.Item);
                        sourceSlot.RefreshIcon();
                    }
                }
            }
            else if (sourceSlot.SlotType == SlotType.Toolbar)
            {
                if (EGame.i.getSettings().toolbarInInventory == true)
                {
                    // With the toolbar backed by the inventory, dragging a toolbar entry onto an
                    // inventory slot swaps that slot with the one behind the toolbar position. Any
                    // other target leaves both slots unchanged.
                    if (targetSlot.SlotType == SlotType.Inventory)
                    {
                        int sourceToolbarIndex = SlotInfo.GetGameSlotIndex(sourceSlot.GameSlot, SlotInfo.toolbarSlots);
                        var targetInventorySlot = ItemSlot.GetSlots(SlotInfo.inventorySlots[sourceToolbarIndex]);

                        ItemDropRules.OnSwapAndMerge(false, targetSlot, targetInventorySlot[0]);
                    }
                }
                else
                {
                    // With a separate toolbar, dragging an entry out just clears that toolbar
                    // slot.
                    sourceSlot.Item.Empty(true);
                }
            }
            else if (targetSlot.SlotType == SlotType.Crafting)
            {
                CraftUIAPI.OnSwapAndMerge(sourceSlot, targetSlot);
            }
            else if (targetSlot.SlotType == SlotType.SingleItem)
            {
                // A single-item slot takes one charge. For example, a stack of 5 leaves 4 in the
                // source and puts a copy with 1 charge in the target.
                if (sourceSlot.Item.Charges > 1)
                {
                    targetSlot.Item.Set(sourceSlot.Item.Copy());
                    targetSlot.Item.Charges = 1;
                    sourceSlot.Item.Charges -= 1;
                }
                else
                {
                    targetSlot.Item.Set(sourceSlot.Item.Copy());
                    sourceSlot.Item.Empty(true);
                }
            }
            else
            {
                // Stacks merge unless the item comes from gear. Gear drags only swap.
                ItemDropRules.OnSwapAndMerge((sourceSlot.SlotType != SlotType.Gear), sourceSlot, targetSlot);
            }
        }
        else
        {
            sourceSlot.RefreshIcon();
        }
    }
    /// <summary>
    /// Returns false to reject the drop. Only the first matching branch runs, so a drag out of a
    /// kit slot is checked only against the outfit station, even if the target is gear. A toolbar
    /// drop from the inventory also clears the item's existing toolbar reference during validation.
    /// </summary>
    public static bool ValidateDropToSlot(ItemSlot sourceSlot, ItemSlot targetSlot)
    {
        if (targetSlot.SlotType == SlotType.Toolbar)
        {
            Toolbar targetToolbar = targetSlot.sack as Toolbar;
            if (sourceSlot.SlotType != SlotType.Inventory && sourceSlot.SlotType != SlotType.Toolbar)
            {
                //Toolbar is limited to other toolbar or inventory
                return false;
            }
            if (targetToolbar.GetToolbarReference(sourceSlot.Item) != -1 && sourceSlot.SlotType == SlotType.Inventory)
            {
                //Update the reference slot otherwise there will  be two slots with this reference
                targetToolbar.ClearToolbarReference(sourceSlot.Item);
            }
        }
        else if (sourceSlot.GameSlot == GameSlot.Gear_Slot_Kit1
            || sourceSlot.GameSlot == GameSlot.Gear_Slot_Kit2
            || sourceSlot.GameSlot == GameSlot.Gear_Slot_Kit3
            || sourceSlot.GameSlot == GameSlot.Gear_Slot_Kit4)
        {
            // Taking an outfit out of a kit slot needs the same station conditions as putting one
            // in.
            if (CheckOutfitStation(sourceSlot.Item.getTangibleData()) == false)
                return false;
        }
        else if (targetSlot.SlotType == SlotType.Gear)
        {
            if (ValidateGear(sourceSlot, targetSlot) == false)
            {
                return false;
            }
        }
        else if (sourceSlot.SlotType == SlotType.Gear && targetSlot.Item.isEmpty() == false)
        {
            // The arguments are reversed because the swap would put the target's item into the
            // gear slot.
            if (ValidateGear(targetSlot, sourceSlot) == false)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Looks up the source item's definition by GUID and accepts only destinations that match its
    /// type. Any type not listed below returns false.
    /// </summary>
    static bool ValidateGear(ItemSlot source, ItemSlot dest)
    {
        var tangibleData = EGame.i.getDatabase().getTangible<TangibleData>(source.Item.TangibleGUID);

        switch (tangibleData.type)
        {
            case "tangible_gear_armor":
            case "tangible_gear_head":
                ArmorData armorData = tangibleData as ArmorData;
                GearSlot gearSlot = armorData.gearSlot;
                // The armor's gearSlot picks an entry in SlotInfo.gearSlots. For example, if that
                // entry's enum value is N, destinations with value N or N+4 are accepted.
                GameSlot armorSlot = SlotInfo.gearSlots[(int)gearSlot];

                if (armorSlot == dest.GameSlot || (int)armorSlot + 4 == (int)dest.GameSlot) //Since the enum values for gear slots in clump slots go by 4 gear in battle outfit
                    return true; //this means that slot is correct so its valid

                break;

            case "tangible_gear_pet":
                if (dest.GameSlot == GameSlot.Gear_Slot_Pet)
                    return true;
                break;

            case "tangible_Kit_BattleOutfit":
                for (int i = 0; i < 4; i++)
                {
                    if (dest.GameSlot != GameSlot.Gear_Slot_Kit1
                        && dest.GameSlot != GameSlot.Gear_Slot_Kit2
                        && dest.GameSlot != GameSlot.Gear_Slot_Kit3
                        && dest.GameSlot != GameSlot.Gear_Slot_Kit4)
                    {
                        return false;
                    }
                    else
                    {
                        // For a kit in a kit slot, the result depends on the station checks.
                        return CheckOutfitStation(source.Item.getTangibleData());
                    }
                }
                break;
        }

        return false;
    }

    /// <summary>
    /// Merges two stacks when allowMerge is set and the items are Equal with known tangible data.
    /// Otherwise it swaps the contents.
    /// </summary>
    public static void OnSwapAndMerge(bool allowMerge, ItemSlot sourceSlot, ItemSlot targetSlot)
    {

        //either merge or swap
        if (allowMerge && sourceSlot.Item.Equals(targetSlot.Item) && sourceSlot.Item.getTangibleData() != null)
        {
            int max = sourceSlot.Item.getTangibleData().maxStack;
            // For example, with maxStack 20, a source of 5 and a target of 10 give 15 in the
            // target and empty the source.
            if (sourceSlot.Item.Charges + targetSlot.Item.Charges <= max)
            {
                targetSlot.Item.Charges = targetSlot.Item.Charges + sourceSlot.Item.Charges;					
                sourceSlot.Item.Empty(true);
            }
            else
            {
                // For example, with maxStack 20, a source of 15 and a target of 10 make a total of
                // 25. The target is filled to 20 and 5 stay in the source.
                int total = sourceSlot.Item.Charges + targetSlot.Item.Charges;					

                targetSlot.Item.Charges = max;
                sourceSlot.Item.Charges = total-max;
                sourceSlot.RefreshIcon();
            }
        }
        else
        {
            // The source is copied before it is overwritten so that its contents can still go to
            // the target.
            Item sourceCopy = sourceSlot.Item.Copy();

            sourceSlot.Item.Set(targetSlot.Item.Copy());
            targetSlot.Item.Set(sourceCopy);
        }
    }

    /// <summary>
    /// Moves an item to its natural destination without a drag. The source slot type chooses the
    /// route: chest or factory goes to the player, gear goes to the inventory, an open chest goes
    /// back to the chest, and otherwise the item goes by type to gear or the toolbar. Each early
    /// return leaves the item where it is.
    /// </summary>
    public static void OnEquipItem(SlotType sourceSlotType, Item item)
    {
        if (item == null)
            return;
        if (item.getTangibleData() == null)
            return;
        if (EGame.i.getLocalPlayer() == null)
            return;
        if (EGame.i.getLocalPlayer().Container == null)
            return;

        Gear gear = EGame.i.getLocalPlayer().Container.gear;
        Toolbar toolbar = EGame.i.getLocalPlayer().Container.toolbar;
        Inventory inventory = EGame.i.getLocalPlayer().Container.inventory;
        if (gear == null || toolbar == null || inventory == null)
            return;

        //Chests can't send directly to gear or inventory
        if (sourceSlotType == SlotType.Chest || sourceSlotType == SlotType.Factory)
        {
            // The item is emptied only if the insert succeeded, so a full player keeps it in the
            // chest.
            if (EGame.i.getLocalPlayer().insertItem(item, true))
            {
                ItemSlot.PlayDropSound(item);
                item.Empty(true);
            }

            return;
        }

        //Gear items can't be sent to gear again nor to inventory
        if (sourceSlotType == SlotType.Gear)
        {
            if (inventory.Insert(item, true, true))
            {
                ItemSlot.PlayDropSound(item);
                item.Empty(true);
            }

            return;
        }

        //if the door is open, send item or check world to see if items can be dropped
        if (EGame.i.getLocalPlayer().Container.openChestSack != null 
            && EGame.i.getLocalPlayer().EOSWorld.allowDropItems 
            && item.getTangibleData().noDrop == false)
        {
            if (EGame.i.getLocalPlayer().Container.openChestSack.Insert(item, true, true))
            {
                // A successful chest insert is also reported through the player's network ChestPut
                // call.
                EGame.i.getLocalPlayer().Network.ChestPut(item);
                ItemSlot.PlayDropSound(item);
                item.Empty(true);
            }

            return;
        }

        // The sound plays before the type switch, so it also plays for battle outfits, which are
        // not moved.
        ItemSlot.PlayDropSound(item);

        switch (item.getTangibleData().type)
        {
            case "tangible_gear_head":
                {
                    ArmorData headArmor = item.getTangibleData() as ArmorData;
                    if (headArmor != null)
                        QuickSwap(item, gear[(int)headArmor.gearSlot]);
                }
                return;

            case "tangible_gear_armor":
                QuickSwap(item, gear[(int)GearSlot.Base_Outfit]);
                return;

            case "tangible_Kit_BattleOutfit":
                return;

            case "tangible_gear_pet":
                QuickSwap(item, gear[(int)GearSlot.Pet]);
                return;
        }

        //If its not one of the above types, we figure out the best place to put it - either inventory or toolbar
        if (sourceSlotType == SlotType.Inventory)
        {
            if (EGame.i.getSettings().toolbarInInventory == true)
            {
                //toolbar slot is connected to the inventory
                int slot = toolbar.SelectedSlot; //the selected slot of the toolbar
                // The item is swapped with the inventory slot behind the selected toolbar
                // position, which puts it on that position.
                QuickSwap(item, inventory[slot]);
            }
            else
            {
                if (toolbar.GetToolbarReference(item) != -1)//check if this item is already referenced by the toolbar 
                {
                    toolbar.ClearToolbarReference(item);//if it is then clear that slot
                }

                int slot = toolbar.SelectedSlot; //the selected slot of the toolbar
                // The old reference was cleared first, so the item is never listed in two toolbar
                // slots.
                toolbar.SetToolbarSlot(item, slot);
            }
        }
    }

	/// <summary>
	/// Both items are copied before either Set, so the second Set does not read an item that was
	/// already overwritten.
	/// </summary>
	public static void QuickSwap(Item a, Item b)
	{
		Item copya = a.Copy();
		Item copyb = b.Copy();
		a.Set(copyb);
		b.Set(copya);
	}

    /// <summary>
    /// Returns true if the kit may be changed at the player's position. Each failed condition shows
    /// a banner naming the required station property.
    /// </summary>
    private static bool CheckOutfitStation(TangibleData kitTangible)
    {
        if (EGame.i.getLocalPlayer() == null)
        {
            return false;
        }

        KitData kitData = kitTangible as KitData;
        if (kitData.stationRequirementProperties == "BattleOutfit")
        {
            //if nothing required then no need for a station
            return true;
        }

        // The station is the placeable on the player's tile. The position is truncated, so (3.7,
        // 5.2) looks up Point(3, 5).
        Placeable place = EGame.i.getLocalPlayer().EOSWorld.placeableLayer.GetPlaceable(new Point((int)EGame.i.getLocalPlayer().pos.x, (int)EGame.i.getLocalPlayer().pos.y));
        //CHECKING STATION CONDITIONS - FUNCTIONING, POWERED, CORRECT STATION
        if (place == null || place.data.HasProperty(kitData.stationRequirementProperties) == false)
        {
            BannerTextUIAPI.AddWarningBannerText("This outfit requires a " + kitData.stationRequirementProperties + " to be changed");
            return false;
        }

        if (place.IsDisabled)
        {
            BannerTextUIAPI.AddWarningBannerText("The " + kitData.stationRequirementProperties + " needed for this outfit is non-functioning");
            return false;
        }

        if (place.IsPowered() == false)
        {
            BannerTextUIAPI.AddWarningBannerText("The " + kitData.stationRequirementProperties + " needed for this outfit is not powered");
            return false;
        }

        return true;
    }
}
