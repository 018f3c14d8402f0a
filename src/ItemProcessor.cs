/*
 * Runs a powered placeable that converts a stack of input charges into output items at a fixed
 * ratio. OnActivate binds the input and output slots. Only the input slot accepts drops, and it
 * accepts items whose resource types start with the data's inputResource1. GUI messages drive it:
 * "Process" calls MakeItems, "Fill" calls AutoFill from the player's inventory, and "Close" calls
 * DropItems. Leaving or closing drops any held items into the world, so nothing stays inside the
 * machine. After each run, animateTimer keeps the "on" animation showing.
 */
using UnityEngine;
using System;

[Factory("Placeables", "itemProcessor")]
public class ItemProcessor : PlaceableScript
{
    private ItemProcessorData itemProcessorData;
    private Item inputItem1 = new Item();
    private Item outputItem = new Item();

    /// <summary>
    /// This is reset on each successful run. OnVisibleUpdate shows "on" until it expires.
    /// </summary>
    private Timer animateTimer = new Timer(2f);
    private TangibleData outputItemData;

    //requires its powernode to be powered
    public override bool CanActivate()
    {
        return placeable.IsPowered();
    }

	public override void OnInit()
    {
        itemProcessorData = placeable.data as ItemProcessorData;
    }

    public override void OnActivate(PlayerEntity activator)
    {
        if (activator != EGame.i.getLocalPlayer())
            return;

        if (placeable.CanActivate() == false)
        {
            return;
        }

        if (activator.occupyingPlaceables.Contains(placeable) == false)
        {
            return;
        }

        itemProcessorData = placeable.data as ItemProcessorData;

        ItemSlot.SetSlotsItem(GameSlot.Factory_Output, outputItem);

        ItemSlot.SetSlotsItem(GameSlot.Factory_Input_1, inputItem1);
        ItemSlot.SetSlotsValidateTransfer(GameSlot.Factory_Input_1, ValidateInput1);
        ItemSlot.SetSlotsValidateTransfer(GameSlot.Factory_Output, ValidateOutput);

        // The last '/' segment of inputResource1 becomes the screen name. For example, "a/b/c"
        // shows "c".
        string[] resources = itemProcessorData.inputResource1.Split(new char[] { '/' });
        string inputName = string.Empty;
        if(resources.Length > 0)
        {
            inputName = resources[resources.Length-1];
        }

        Debug.Log("InputResourse1 is " + itemProcessorData.inputResource1 + "  " + inputName);

        UIManager.SendPlaceableMessage(placeable, "SetScreenName", inputName);
    }

    public bool ValidateInput1(ItemSlot source, ItemSlot dest)
    {
        string[] itemResourceTypes = source.Item.getTangibleData().resourceTypes;
        if (itemResourceTypes == null)
            return false;

        string joinedResourceTypes = string.Empty;
        for (int i = 0; i < itemResourceTypes.Length; i++)
        {

            joinedResourceTypes += itemResourceTypes[i] + ":";
        }

        // Each type is followed by ":", so ["A","B"] becomes "A:B:" and matches an inputResource1
        // of "A" by prefix.
        if (joinedResourceTypes.StartsWith(itemProcessorData.inputResource1))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Always rejects, so players can take from the output slot but never drop into it.
    /// </summary>
    public static bool ValidateOutput(ItemSlot source, ItemSlot dest)
    {
        return false;
    }

    public override void OnPlayerExit(PlayerEntity player)
    {
        if (player != EGame.i.getLocalPlayer())
            return;

        DropItems();

        UIManager.SendPlaceableMessage(placeable, "Close");
    }

    public override void OnGUIMessage(string message)
    {
        int fillCount = 0;
        // Any message containing "Fill" is a fill request. The count is parsed from index 9
        // onward, and stays 0 if it does not parse.
        if (message.Contains("Fill"))
        {
            int.TryParse(message.Substring(9), out fillCount);
            message = "Fill";
        }

        switch (message)
        {
            case "Codex":
                if (itemProcessorData.codexBook != null && itemProcessorData.codexBook != string.Empty)
                    StatsUIAPI.ShowCodexBook(itemProcessorData.codexBook);
                break;

            case "Close":
                DropItems();
                UIManager.SendPlaceableMessage(placeable, "Close");
                break;

            case "Process":
                // Processing is blocked while output remains, because MakeItems replaces the
                // output item instead of adding to it.
                if (outputItem.isEmpty() == false)
                {
                    BannerTextUIAPI.AddCenterBannerText("Empty or move the output resource to continue",
                                                       "PlayerInventory");
                    return;
                }

                if (!CanMakeOneItem())
                {
                    BannerTextUIAPI.AddCenterBannerText("Missing an input resource to make an item",
                                                       "PlayerInventory");
                    return;
                }

                MakeItems();

                break;

            case "Fill": //fills the item processor up with the input material
                Debug.Log("Fill "+ fillCount);
                AutoFill(fillCount);
                break;
        }
    }

    private bool CanMakeOneItem()
    {
        // At least one full ratio of input charges is needed. For example, with a ratio of 10, 9
        // charges are not enough.
        if (itemProcessorData.inputRatio1 > inputItem1.Charges)
        {
            return false;
        }
        return true;
    }

    public override void OnPlaced(PlayerEntity placer)
    {
        if (placeable.data.powerNodeGUID != string.Empty && placer == EGame.i.getLocalPlayer())
        {
            BannerTextUIAPI.AddWarningBannerText(placeable.data.name + " requires a power source");
        }
    }

    public override void OnVisibleUpdate()
    {
        if (animateTimer.expired() == true)
        {
            placeable.currentAnimation = placeable.animations["off"];
        }
        else
        {
            placeable.currentAnimation = placeable.animations["on"];
        }
    }

    private void MakeItems()
    {
        if (inputItem1.isEmpty() == false)
        {
            // The division is integer division. For example, 35 charges at a ratio of 10 make 3
            // items and leave 5 charges.
            int itemCraftableCount = inputItem1.Charges / itemProcessorData.inputRatio1;

            Item producedItem = new Item();
            producedItem.TangibleGUID = itemProcessorData.outputGUID;
            producedItem.Charges = 1;

            if (producedItem == null)
            {
                Debug.LogError("No item with the guid found: " + itemProcessorData.outputGUID);
                return;
            }

            // The count is capped at the output's maxStack. With maxStack 2 in that example, 2
            // items are made and the input keeps 15 charges.
            if (itemCraftableCount > producedItem.getTangibleData().maxStack)
            {
                itemCraftableCount = producedItem.getTangibleData().maxStack;
            }

            inputItem1.Charges -= itemCraftableCount * itemProcessorData.inputRatio1;
            if (inputItem1.Charges == 0)
            {
                inputItem1.Empty(true);
            }

            producedItem.Charges = itemCraftableCount;

            outputItem.Set(producedItem);

            animateTimer.reset();
        }
    }

    private void DropItems()
    {
        if (inputItem1.isEmpty() == false)
        {
            // New Items are created from the GUID and charges, and the slot items are then
            // emptied.
            WorldItem.CreateWorldItem(placeable.Middle.x, placeable.Middle.y, placeable.world, new Item { TangibleGUID = inputItem1.TangibleGUID, Charges = inputItem1.Charges });
            inputItem1.Empty(true);
        }

        if (outputItem.isEmpty() == false)
        {
            WorldItem.CreateWorldItem(placeable.Middle.x, placeable.Middle.y, placeable.world, new Item { TangibleGUID = outputItem.TangibleGUID, Charges = outputItem.Charges });
            outputItem.Empty(true);
        }
    }

    //fills the item processor from the player inventory
    private void AutoFill(int numToFill)
    {
        // Moves up to numToFill ratios' worth of charges from one matching inventory stack into
        // the input slot.
        if (EGame.i.getLocalPlayer() == null) return;

        Inventory playerInventory = EGame.i.getLocalPlayer().Container.inventory;

        //this is the items avaiable as fillers
        SchematicItemValid[] validItems = GetItemsByResourceType(itemProcessorData.inputResource1);

        if (validItems.Length == 0)
        {
            //no charges available

            return; //done
        }

        // What the slot holds goes back to the inventory first, so nothing is lost.
        if (!inputItem1.isEmpty() && !playerInventory.Insert(inputItem1, true, true)) return;

        //pick the one with the largest slot count, just because the items can add up to larger numbers this way
        int idxLargestCharges = 0;
        for  (int c = 0; c < validItems.Length; c++)
        {
            // The comparison is strict, so among equal stacks the earliest matching slot is used.
            if (playerInventory[validItems[c].slot].Charges > playerInventory[validItems[idxLargestCharges].slot].Charges)
            {
                idxLargestCharges = c;
            }
        }

        //take the charges needed out of the chosen slot, limited by what it holds
        int charges = Mathf.Min(playerInventory[validItems[idxLargestCharges].slot].Charges, numToFill * itemProcessorData.inputRatio1);
        Item fillerItem = playerInventory[validItems[idxLargestCharges].slot].Copy();
        fillerItem.Charges = charges;
        // The charges are removed by GUID, and the copied stack with the reduced count becomes the
        // new input.
        playerInventory.RemoveCharge(fillerItem.TangibleGUID, charges);

        //insert the item
        inputItem1.Set(fillerItem);
    }

    //gets items as schematicItems with a resource type, returns array of items matching resourceType
    private SchematicItemValid[] GetItemsByResourceType(string resourceType)
    {
        if (EGame.i.getLocalPlayer() == null) return null;

        var matchingItems = new System.Collections.Generic.List<SchematicItemValid>();

        Inventory inventory = EGame.i.getLocalPlayer().Container.inventory;
        // This applies the same trailing-":" prefix rule as ValidateInput1, so AutoFill only picks
        // items that slot would accept.
        for (int i = 0; i < inventory.Count; i++)
        {
            TangibleData data = inventory[i].getTangibleData();
            if (data == null || data.resourceTypes == null)
                continue;

            string joinedResourceTypes = string.Empty;
            foreach (string t in data.resourceTypes)
            {
                joinedResourceTypes += t + ":";
            }

            if (joinedResourceTypes.StartsWith(resourceType))
            {
                // Each match records the inventory index and a "Name, Charges" label.
                matchingItems.Add(new SchematicItemValid { info = inventory[i].Name + ", " + inventory[i].Charges, slot = i });
            }
        }

        return matchingItems.ToArray();
    }
}
