/*
 * Runs a powered two-input merger. OnActivate binds two input items and an output item to the UI
 * slots with one shared validator. The "forge" message combines two inputs with the same refined
 * data into one named output that carries both charge totals. When the player leaves, only the UI
 * is hidden; the items stay in the fields.
 */
using UnityEngine;

[Factory("Placeables", "MatterRecombiner")]
public class MatterRecombiner : PlaceableScript
{

	Item inputItem1 = Item.ItemEmpty;
	Item inputItem2 = Item.ItemEmpty;
    Item outputItem = Item.ItemEmpty;

	public override bool CanActivate()
	{
		return placeable.IsPowered();
	}

	public override void OnActivate(PlayerEntity activator)
	{
        if (activator != EGame.i.getLocalPlayer()) return;

		if (!CanActivate())
		{
			return;
		}

        ItemSlot.SetSlotsItem(GameSlot.Recombiner_Input_1, inputItem1);
        ItemSlot.SetSlotsItem(GameSlot.Recombiner_Input_2, inputItem2);
        ItemSlot.SetSlotsItem(GameSlot.Recombiner_Output, outputItem);

        ItemSlot.SetSlotsValidateTransfer(GameSlot.Recombiner_Input_1, new ValidTransfer(ValidateTransfer));
        ItemSlot.SetSlotsValidateTransfer(GameSlot.Recombiner_Input_2, new ValidTransfer(ValidateTransfer));
        ItemSlot.SetSlotsValidateTransfer(GameSlot.Recombiner_Output, new ValidTransfer(ValidateTransfer));
        
        // The CanActivate check has already passed, so IsPowered is true here and the flag
        // effectively reports whether the placeable is disabled.
        UIManager.SendPlaceableMessage(placeable, "showMcsDecal", placeable.IsPowered() && !placeable.IsDisabled );
	}

    /// <summary>
    /// Nothing may be moved into the output slot; the inputs accept only non-empty items whose
    /// tangible data is RefinedData.
    /// </summary>
    private static bool ValidateTransfer(ItemSlot source, ItemSlot dest)
	{
		if (dest.GameSlot == GameSlot.Recombiner_Output)
			return false;

		if (source.Item.isEmpty())
			return false;

		if (source.Item.getTangibleData() == null)
			return false;

		if (!(source.Item.getTangibleData() is RefinedData))
			return false;

		return true;
	}

    public override void OnGUIMessage(string message)
    {
		int combinedCharges = 0;

		switch (message)
		{
			case "forge":
				// Forging needs both inputs filled, the output empty, and both inputs with the
				// same tangible data; otherwise the message does nothing.
				if (inputItem1.isEmpty() || inputItem2.isEmpty() || !outputItem.isEmpty())
					break;

				// verify slots match
				if (inputItem1.getTangibleData() != inputItem2.getTangibleData())
					break;

				// Charges add up, so 30 and 20 give one output of 50. The name joins a generated
				// name with the material name and "Cell", and the color's red channel is
				// randomised.
				combinedCharges = inputItem1.Charges + inputItem2.Charges;

				outputItem.Set(new Item { name = MarkovNameGenerator.Name + " " + inputItem1.getTangibleData().name + " Cell", TangibleGUID = inputItem1.getTangibleData().guid, Charges = combinedCharges, color = new Color32( (byte)EGame.i.getLocalPlayer().random.Next(0,255), 255, 255, 255  )}, false);
				// The inputs are emptied only after the output has been set.
				inputItem1.Empty(true);
				inputItem2.Empty(true);

				break;
			default:
				break;
		}
    }

    public override void OnPlayerExit(PlayerEntity player)
    {
        if (player != EGame.i.getLocalPlayer()) return;

        UIManager.SendPlaceableMessage(placeable, "hideMcsDecal");
    }

    public override void OnPlaced(PlayerEntity placer)
	{
		// Add Power Warning
        if(placeable.data.powerNodeGUID != string.Empty && placer == EGame.i.getLocalPlayer())
		{
			BannerTextUIAPI.AddWarningBannerText(placeable.data.name + " requires power to operate");
		}
	}
}
