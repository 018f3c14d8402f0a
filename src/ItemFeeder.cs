/*
 * Runs a placeable that takes one configured input, matched either by item GUID or by a
 * resource-type prefix, and consumes a set number of charges when told to "Transform". OnPostLoad
 * restores the input rule from customData through SetInput. OnActivate binds the input slot, sets
 * ValidateDrop as its drop check and shows a "(N)name Needed" screen name. The Transform message
 * consumes the input, returns any surplus to the player, and raises a PlaceableFed game event.
 */
using UnityEngine;
using System;
using System.Linq;

[Factory("Placeables", "ItemFeeder")]
public class ItemFeeder : PlaceableScript
{
    /// <summary>
    /// This is the item shown in the ItemFeeder_Input_1 slot while the feeder UI is open.
    /// </summary>
    private Item input = Item.ItemEmpty;
    private string inputResource = string.Empty;
    private string inputGUID = string.Empty;
    private int chargesRequired;

    private string itemName = string.Empty;

    public override void OnActivate(PlayerEntity activator)
    {
        if (activator.occupyingPlaceables.Contains(placeable))
        {
            ItemSlot.SetSlotsItem(GameSlot.ItemFeeder_Input_1, input);
            ItemSlot.SetSlotsValidateTransfer(GameSlot.ItemFeeder_Input_1, ValidateDrop);

            // For example, with chargesRequired 5 and inputResource "a/b", the name becomes "(5)b
            // Needed". Without a resource, the name of the inputGUID item is used.
            itemName = "(" + chargesRequired + ")";
            if (inputResource != string.Empty)
            {
                string[] pathSegments = inputResource.Split(new char[] { '/' });

                itemName += pathSegments[pathSegments.Length - 1];
            }
            else
            {
                Item nameLookup = new Item();
                nameLookup.TangibleGUID = inputGUID;
                nameLookup.Charges = 1;

                itemName += nameLookup.getTangibleData().name;
            }

            itemName += " Needed";

            UIManager.SendPlaceableMessage(placeable, "SetScreenName", itemName);
        }
    }

    /// <summary>The input saved with it: customData inputResource, inputGUID, chargesRequired.</summary>
    public override void OnPostLoad()
    {
        // chargesRequired is stored as a float and truncated by the cast, so 3.9 becomes 3.
        SetInput(placeable.customData.getString("inputResource", string.Empty), placeable.customData.getString("inputGUID", string.Empty), (int)placeable.customData.getFloat("chargesRequired", 0));
    }

    public void SetInput(string resource, string guid, int charges)
    {
        inputResource = resource;
        inputGUID = guid;
        chargesRequired = charges;
    }

    public bool ValidateDrop(ItemSlot source, ItemSlot target)
    {
        if (source.Item.isEmpty() || source.Item.getTangibleData() == null)
            return false;

        //check against tangibleGUID
        if (inputGUID != string.Empty && inputGUID == source.Item.TangibleGUID)
        {
            return true;
        }

        //check for against resource type
        string joinedResourceTypes = string.Empty;
        
        if (inputResource != string.Empty)
        {
            for (int i = 0; i < source.Item.getTangibleData().resourceTypes.Length; i++)
            {
                joinedResourceTypes += source.Item.getTangibleData().resourceTypes[i] + ":";
            }

            // An item with no resource types matches no resource.
            if (joinedResourceTypes == string.Empty)
            {
                return false;
            }
            // The trailing ":" is removed, so for example types ["A","B"] give "A:B". These match
            // an inputResource of "A" or "A:B" by prefix.
            joinedResourceTypes = joinedResourceTypes.Substring(0, joinedResourceTypes.Length - 1);

            if (joinedResourceTypes.StartsWith(inputResource))
            {
                return true;
            }
        }

        return false;
    }

    public override void OnPlayerExit(PlayerEntity player)
    {
        if (player != EGame.i.getLocalPlayer())
            return;

        UIManager.SendPlaceableMessage(placeable, "Close");
    }

    public override void OnGUIMessage(string message)
    {
        switch (message)
        {
            case "Transform":
                if (input.isEmpty() == false && input.getTangibleData() != null && input.Charges > 0)
                {
                    int fuelCharges = input.Charges;

                    // If there are too few charges, nothing is consumed and only a warning is
                    // shown.
                    if (fuelCharges < chargesRequired)
                    {
                        if (EGame.i.getLocalPlayer() != null)
                            BannerTextUIAPI.AddWarningBannerText("This requires " + chargesRequired + ")" + itemName);
                        return;
                    }
                    else if (fuelCharges > chargesRequired)
                    {
                        if (EGame.i.getLocalPlayer() != null)
                        {
                            // For example, with 8 charges held and 5 required, the player receives
                            // a reward of 3 charges and the slot is then emptied. With exactly 5,
                            // the slot is just emptied.
                            input.Charges -= chargesRequired;
                            EGame.i.getLocalPlayer().Container.AddReward(new Item { TangibleGUID = input.TangibleGUID, Charges = input.Charges });
                        }
                    }

                    input.Empty(true);

                    gc.system.sound.Play(EGame.i.getDatabase().getTangible<SoundData>("soundTypePlaceableRedirect"), placeable.GetPosition());
                    placeable.world.predefinedEventManager.SendGameEvent(placeable.area[0].x, placeable.area[0].y, PredefinedEventGameEvents.PlaceableFed, placeable);
                    UIManager.SendPlaceableMessage(placeable, "Close");
                }

                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Only the local player who placed it is warned that the feeder needs a power source.
    /// </summary>
    public override void OnPlaced(PlayerEntity placer)
    {
        if (placeable.data.powerNodeGUID != string.Empty && placer == EGame.i.getLocalPlayer())
        {
            BannerTextUIAPI.AddWarningBannerText(placeable.data.name + " requires a power source");
        }
    }

}
