/*
 * Runs a powered five-slot crafting machine for the local player. OnActivate binds five input
 * items and one output item to the UI slots, installs the slot validators and tells the UI which
 * resources recipe 0 asks for. Later UI messages drive the work: "start" flattens the inputs into
 * a list of resource names, matches that list against every recipe and, on a match, consumes
 * charges and fills the output. matrixProcessorData is assigned only in OnActivate, so the
 * validators and message handlers depend on activation having happened first. Leaving the machine,
 * or sending "drop", spills every held item into the world.
 */
using UnityEngine;
using System.Collections.Generic;

[Factory("Placeables", "matrixProcessor")]
public class MatrixProcessor : PlaceableScript
{
    /// <summary>
    /// The five inputs and the output are the items handed to the UI slots in OnActivate.
    /// CalculateResourceStrings, MakeItems, DropItems and AutoFill read and change them as the slot
    /// contents.
    /// </summary>
    Item inputItem1 = new Item();
    Item inputItem2 = new Item();
    Item inputItem3 = new Item();
    Item inputItem4 = new Item();
    Item inputItem5 = new Item();
    Item outputItem = new Item();
    /// <summary>
    /// Assigned from placeable.data on each activation. ValidateInput, OnGUIMessage,
    /// CalculateOutput, ValidInputNumber and AutoFill all read it.
    /// </summary>
    MatrixProcessorData matrixProcessorData;
    TangibleData outputItemData;
    /// <summary>
    /// Count of non-empty input slots. CalculateResourceStrings refreshes it, and ValidInputNumber
    /// compares it against each recipe's field count.
    /// </summary>
    int filledSlots;
    /// <summary>
    /// Field count of recipe 0 as left by the last ValidInputNumber call; it is shown in the
    /// "start" error banner.
    /// </summary>
    int requiredSlots;
    /// <summary>
    /// Resource names of all filled slots plus one "BLANK" per empty slot; CalculateOutput treats
    /// it as a multiset that recipes consume.
    /// </summary>
    List<string> inputsAsStrings = new List<string>();
    int smallestRecipe;
    /// <summary>
    /// Output GUID of the last recipe that CalculateOutput matched; empty means no recipe matched
    /// the current inputs.
    /// </summary>
    string currentOutputGUID = string.Empty;
    /// <summary>
    /// MakeItems resets it, and OnVisibleUpdate picks the animation from whether it has expired.
    /// </summary>
    Timer animTimer = new Timer(5d);

	public override bool CanActivate()
	{
		return placeable.IsPowered();
	}

    public override void OnActivate(PlayerEntity activator)
    {
        // Activations by other players are ignored; all the slot and UI work below is done for the
        // local player.
        if (activator != EGame.i.getLocalPlayer()) return;

        // Exit if placeable not powered.
        if (!placeable.CanActivate())
        {
            return;
        }

        // validate activator is within bounds
        if (!activator.occupyingPlaceables.Contains(placeable))
            return;

		// Fetched before any validator is installed, so ValidateInput reads this placeable's data
		// once the slots are live.
		matrixProcessorData = (MatrixProcessorData)placeable.data;

		ItemSlot.SetSlotsItem(GameSlot.Factory_Output,outputItem);
        ItemSlot.SetSlotsItem(GameSlot.Factory_Input_1,inputItem1);
        ItemSlot.SetSlotsItem(GameSlot.Factory_Input_2,inputItem2);
        ItemSlot.SetSlotsItem(GameSlot.Factory_Input_3,inputItem3);
        ItemSlot.SetSlotsItem(GameSlot.Factory_Input_4,inputItem4);
        ItemSlot.SetSlotsItem(GameSlot.Factory_Input_5,inputItem5);

        // All five input slots share ValidateInput, while the output slot gets ValidateOutput,
        // which refuses every transfer.
        ItemSlot.SetSlotsValidateTransfer(GameSlot.Factory_Input_1 , new ValidTransfer(ValidateInput));
        ItemSlot.SetSlotsValidateTransfer(GameSlot.Factory_Input_2 , new ValidTransfer(ValidateInput));
        ItemSlot.SetSlotsValidateTransfer(GameSlot.Factory_Input_3 , new ValidTransfer(ValidateInput));
        ItemSlot.SetSlotsValidateTransfer(GameSlot.Factory_Input_4 , new ValidTransfer(ValidateInput));
        ItemSlot.SetSlotsValidateTransfer(GameSlot.Factory_Input_5 , new ValidTransfer(ValidateInput));
        ItemSlot.SetSlotsValidateTransfer(GameSlot.Factory_Output , new ValidTransfer(ValidateOutput));

        // With several recipes the decal gets no resource names; with a single recipe, its
        // required resources are listed.
        if(matrixProcessorData.matrixRecipes.Length > 1)
        {
            UIManager.SendPlaceableMessage(placeable, "showMcsDecal");
        }
        else
        {
            string resource1 = string.Empty;
            string resource2 = string.Empty;
            string resource3 = string.Empty;
            string resource4 = string.Empty;
            string resource5 = string.Empty;
            // Each recipe field may be a '/'-path, and only its last segment is shown, so
            // "Metal/Iron" shows "Iron". A segment counts when it is longer than one character and
            // is not "BLANK", so an empty field or a "BLANK" field adds nothing.
            string[] resourceSplitter = matrixProcessorData.matrixRecipes[0].inputResource1.Split('/');
            int resourceCount = 0; 
            if(resourceSplitter.Length > 0)
            {
                resource1 = resourceSplitter[resourceSplitter.Length -1];
                // A "BLANK" placeholder is no resource and is not counted.
                if(resource1.Length > 1 && resource1 != "BLANK")
                {
                    resourceCount ++;
                }
            }
            resourceSplitter = matrixProcessorData.matrixRecipes[0].inputResource2.Split('/');
            if(resourceSplitter.Length > 0)
            {
                resource2 = resourceSplitter[resourceSplitter.Length -1];
                if(resource2.Length > 1 && resource2 != "BLANK")
                {
                    resourceCount ++;
                }
            }
            resourceSplitter = matrixProcessorData.matrixRecipes[0].inputResource3.Split('/');
            if(resourceSplitter.Length > 0)
            {
                resource3 = resourceSplitter[resourceSplitter.Length -1];
                if(resource3.Length > 1 && resource3 != "BLANK")
                {
                    resourceCount ++;
                }
            }
            resourceSplitter = matrixProcessorData.matrixRecipes[0].inputResource4.Split('/');
            if(resourceSplitter.Length > 0)
            {
                resource4 = resourceSplitter[resourceSplitter.Length -1];
                if(resource4.Length > 1 && resource4 != "BLANK")
                {
                    resourceCount ++;
                }
            }
            resourceSplitter = matrixProcessorData.matrixRecipes[0].inputResource5.Split('/');
            if(resourceSplitter.Length > 0)
            {
                resource5 = resourceSplitter[resourceSplitter.Length -1];
                if(resource5.Length > 1 && resource5 != "BLANK")
                {
                    resourceCount ++;
                }
            }
            Debug.Log("Text: " + resource4 + " Resource Extension: " + resource4.Length + " Number of other resrouces: " + resourceCount);
            // Names are passed by position, not by which fields were counted: with resourceCount 2
            // the message carries resource1 and resource2. A count of 0 sends no message at all.
            switch(resourceCount)
            {
                case 1:
                    UIManager.SendPlaceableMessage(placeable, "showMcsDecal", resource1);
                    break;
                case 2:
                    UIManager.SendPlaceableMessage(placeable, "showMcsDecal", resource1, resource2);
                    break;
                case 3:
                    UIManager.SendPlaceableMessage(placeable, "showMcsDecal", resource1, resource2, resource3);
                    break;
                case 4:
                    UIManager.SendPlaceableMessage(placeable, "showMcsDecal", resource1, resource2, resource3, resource4);
                    break;
                case 5:
                    UIManager.SendPlaceableMessage(placeable, "showMcsDecal", resource1, resource2, resource3, resource4, resource5);
                    break;
            }
        }
    }

    /// <summary>
    /// Joins the dragged item's resource types with '/' and accepts the item when that string
    /// starts with any field of any recipe. For example, types Metal and Iron give "Metal/Iron",
    /// which a field "Metal" or a field "Metal/Iron" accepts. Because this is a prefix test, an
    /// item with more types than the field names still passes.
    /// </summary>
    public bool ValidateInput(ItemSlot source, ItemSlot dest)
	{
        string itemResources =  string.Empty;
        for(int i = 0; i < source.Item.getTangibleData().resourceTypes.Length; i ++)
        {
            itemResources += source.Item.getTangibleData().resourceTypes[i] + "/";
        }

        // An item with no resource types fits no recipe.
        if(itemResources == string.Empty)
        {
            return false;
        }
        // Drops the trailing '/', so "Metal/Iron/" becomes "Metal/Iron" before the prefix tests.
        itemResources = itemResources.Substring(0,itemResources.Length-1);
        for(int i = 0; i < matrixProcessorData.matrixRecipes.Length; i ++)
        {
            if(itemResources.StartsWith(matrixProcessorData.matrixRecipes[i].inputResource1) || itemResources.StartsWith(matrixProcessorData.matrixRecipes[i].inputResource2) || 
            itemResources.StartsWith(matrixProcessorData.matrixRecipes[i].inputResource3) || itemResources.StartsWith(matrixProcessorData.matrixRecipes[i].inputResource4) ||
            itemResources.StartsWith(matrixProcessorData.matrixRecipes[i].inputResource5))
            {
                return true;
            }
        }
        return false;
	}

    /// <summary>
    /// Only MakeItems fills the output, so no transfer through this validator is allowed.
    /// </summary>
    public static bool ValidateOutput(ItemSlot source, ItemSlot dest)
	{
        return false;
	}

    public override void OnPlayerExit(PlayerEntity player)
    {
        // Only the local player's exit empties the machine; the held items go into the world
        // instead of staying inside.
        if (player != EGame.i.getLocalPlayer()) return;

        DropItems();
        // send to ui to hide window.
        UIManager.SendPlaceableMessage(placeable, "hideMcsDecal");
    }

    public override void OnGUIMessage(string message)
    {
        // Autofill messages carry a count after the keyword. Characters from index 9 onward are
        // parsed, which skips "autofill" and one separator, so "autofill:25" gives 25. An
        // unparsable count leaves 0. The message is then reduced to "autofill" so the switch can
        // match it.
        int autoFillAmount = 0;
        if(message.Contains("autofill"))
        {
            int.TryParse(message.Substring(9),out autoFillAmount);
            message = "autofill";
        }
        switch(message)
        {
            // open book
            case "book":
				// Every page of the codex book is unlocked for the local player before the book is
				// shown. If the lore entry is missing, the book is still shown.
				if(matrixProcessorData.codexBook != null && matrixProcessorData.codexBook != string.Empty)
				{
					LoreData bookLore = EGame.i.getDatabase().getTangible<LoreData>(matrixProcessorData.codexBook);
					if(bookLore != null)
					{
						for(int i = 0; i < bookLore.pages.Length; i ++)
						{
							EGame.i.getLocalPlayer().Stats.codex.UnlockLore(bookLore,(byte)i);
						}
					}
					StatsUIAPI.ShowCodexBook(matrixProcessorData.codexBook);
				}
                break;
            // Abandon Current Items
            case "drop":
                DropItems();
                UIManager.SendPlaceableMessage(placeable, "hideMcsDecal");
                break;
                // Start processing from Current Items
            case "start":
                // MakeItems overwrites the output slot, so a new batch is refused while the output
                // still holds items.
                if(!outputItem.isEmpty())
                {
                    BannerTextUIAPI.AddCenterBannerText("Retrieve the current output before making new items.","message");
                    return;
                }
                // CalculateOutput reads the list that CalculateResourceStrings builds, so this
                // order is required.
                CalculateResourceStrings();
                CalculateOutput();

                if(currentOutputGUID == string.Empty)
                {
                    // With no match, the slot count decides which banner appears. ValidInputNumber
                    // also sets requiredSlots before the banner text is built.
                    if(!ValidInputNumber())
                    {
                        BannerTextUIAPI.AddCenterBannerText("Requires " + requiredSlots + " different resource types. Please check input.","message");
                    }
                    else
                    {
                        BannerTextUIAPI.AddCenterBannerText("The resources in this combination cannot be combined","message");
                    }
                    return;
                }

                MakeItems();
                break;
            case "autofill":
                UnityEngine.Debug.Log("Autofill! Amount needed is: " + autoFillAmount);
                AutoFill(autoFillAmount);
                break;
            default:
                break;
        }
    }

    public override void OnPlaced(PlayerEntity placer)
	{
		// Add Power Warning
        if(placeable.data.powerNodeGUID != string.Empty && placer == EGame.i.getLocalPlayer())
		{
			BannerTextUIAPI.AddWarningBannerText(placeable.data.name + " requires power to operate");
		}
	}

    public override void OnVisibleUpdate() 
    { 
        // After MakeItems resets the timer, "ready" plays until the timer expires; after that,
        // "active" plays.
        if(animTimer.expired())
        {
            placeable.currentAnimation = placeable.animations["active"];
        }
        else
        {
            placeable.currentAnimation = placeable.animations["ready"];
        }
    }

    /// <summary>
    /// Tests every recipe against a fresh copy of inputsAsStrings. Each '/'-segment of each of the
    /// five fields must be found in the copy and is then removed from it, so each name is used only
    /// once. The loop does not stop at a match, so the last matching recipe sets currentOutputGUID.
    /// </summary>
    void CalculateOutput()
    {
        currentOutputGUID = string.Empty;
        for(int i = 0; i < matrixProcessorData.matrixRecipes.Length; i ++)
        {
            // Example: slot 1 holds Metal and Iron, slot 2 holds Gas, and three slots are empty,
            // giving [Metal, Iron, Gas, BLANK, BLANK, BLANK]. Fields "Metal/Iron", "Gas" and three
            // "BLANK" consume all six names and match. A recipe with four "BLANK" fields fails
            // because only three are present. Field order need not follow slot order, and leftover
            // names do not block a match.
            List<string> currentInputList = new List<string>(inputsAsStrings);
            string[] currentRequirements = matrixProcessorData.matrixRecipes[i].inputResource1.Split('/');
            bool abort = false;
            for(int j = 0; j < currentRequirements.Length; j ++)
            {
                if(!currentInputList.Contains(currentRequirements[j]))
                {
                    abort = true;
                    break;
                }
                else
                {
                    currentInputList.Remove(currentRequirements[j]);
                }
            }
            
            if(abort)
            {
                continue;
            }

            currentRequirements = matrixProcessorData.matrixRecipes[i].inputResource2.Split('/');
            for(int j = 0; j < currentRequirements.Length; j ++)
            {
                if(!currentInputList.Contains(currentRequirements[j]))
                {
                    abort = true;
                    break;
                }
                else
                {
                    currentInputList.Remove(currentRequirements[j]);
                }
            }
            if(abort)
            {
                continue;
            }
            currentRequirements = matrixProcessorData.matrixRecipes[i].inputResource3.Split('/');
            for(int j = 0; j < currentRequirements.Length; j ++)
            {
                if(!currentInputList.Contains(currentRequirements[j]))
                {
                    abort = true;
                    break;
                }
                else
                {
                    currentInputList.Remove(currentRequirements[j]);
                }
            }
            if(abort)
            {
                continue;
            }
            currentRequirements = matrixProcessorData.matrixRecipes[i].inputResource4.Split('/');
            for(int j = 0; j < currentRequirements.Length; j ++)
            {
                if(!currentInputList.Contains(currentRequirements[j]))
                {
                    abort = true;
                    break;
                }
                else
                {
                    currentInputList.Remove(currentRequirements[j]);
                }
            }
            if(abort)
            {
                continue;
            }
            currentRequirements = matrixProcessorData.matrixRecipes[i].inputResource5.Split('/');
            for(int j = 0; j < currentRequirements.Length; j ++)
            {
                if(!currentInputList.Contains(currentRequirements[j]))
                {
                    abort = true;
                    break;
                }
                else
                {
                    currentInputList.Remove(currentRequirements[j]);
                }
            }
            if(abort)
            {
                continue;
            }

            currentOutputGUID = matrixProcessorData.matrixRecipes[i].outputGUID;

        }

    }

    /// <summary>
    /// Rebuilds inputsAsStrings and filledSlots from scratch on each call. A filled slot adds each
    /// of its resource types, and an empty slot adds one "BLANK" so that a recipe's "BLANK" fields
    /// can be matched against it.
    /// </summary>
    void CalculateResourceStrings()
    {
        inputsAsStrings.Clear();
        filledSlots = 0;
        if(!inputItem1.isEmpty())
        {
            filledSlots ++;
            string[] itemTypes = inputItem1.getTangibleData().resourceTypes;
            for(int i = 0; i < itemTypes.Length; i ++)
            {
                inputsAsStrings.Add(itemTypes[i]);
            }
        }
        else
        {
            inputsAsStrings.Add("BLANK");
        }

        if(!inputItem2.isEmpty())
        {
            filledSlots ++;
            string[] itemTypes = inputItem2.getTangibleData().resourceTypes;
            for(int i = 0; i < itemTypes.Length; i ++)
            {
                inputsAsStrings.Add(itemTypes[i]);
            }
        }
        else
        {
            inputsAsStrings.Add("BLANK");
        }

        if(!inputItem3.isEmpty())
        {
            filledSlots ++;
            string[] itemTypes = inputItem3.getTangibleData().resourceTypes;
            for(int i = 0; i < itemTypes.Length; i ++)
            {
                inputsAsStrings.Add(itemTypes[i]);
            }
        }
        else
        {
            inputsAsStrings.Add("BLANK");
        }

        if(!inputItem4.isEmpty())
        {
            filledSlots ++;
            string[] itemTypes = inputItem4.getTangibleData().resourceTypes;
            for(int i = 0; i < itemTypes.Length; i ++)
            {
                inputsAsStrings.Add(itemTypes[i]);
            }
        }
        else
        {
            inputsAsStrings.Add("BLANK");
        }

        if(!inputItem5.isEmpty())
        {
            filledSlots ++;
            string[] itemTypes = inputItem5.getTangibleData().resourceTypes;
            for(int i = 0; i < itemTypes.Length; i ++)
            {
                inputsAsStrings.Add(itemTypes[i]);
            }
        }
        else
        {
            inputsAsStrings.Add("BLANK");
        }
    }

    /// <summary>
    /// True when any recipe has as many fields other than empty and "BLANK" as there are filled
    /// slots; requiredSlots keeps the first recipe's count.
    /// </summary>
    bool ValidInputNumber()
    {
        for(int i = 0; i < matrixProcessorData.matrixRecipes.Length; i ++)
        {
            int countInputs = 0;
            if(matrixProcessorData.matrixRecipes[i].inputResource1 != string.Empty && matrixProcessorData.matrixRecipes[i].inputResource1 != "BLANK")
            {
                countInputs ++;
            }
            if(matrixProcessorData.matrixRecipes[i].inputResource2 != string.Empty && matrixProcessorData.matrixRecipes[i].inputResource2 != "BLANK")
            {
                countInputs ++;
            }
            if(matrixProcessorData.matrixRecipes[i].inputResource3 != string.Empty && matrixProcessorData.matrixRecipes[i].inputResource3 != "BLANK")
            {
                countInputs ++;
            }
            if(matrixProcessorData.matrixRecipes[i].inputResource4 != string.Empty && matrixProcessorData.matrixRecipes[i].inputResource4 != "BLANK")
            {
                countInputs ++;
            }
            if(matrixProcessorData.matrixRecipes[i].inputResource5 != string.Empty && matrixProcessorData.matrixRecipes[i].inputResource5 != "BLANK")
            {
                countInputs ++;
            }
            if(i == 0)
            {
                requiredSlots = countInputs;
            }
            // A field holding a '/'-path counts once here; "Metal/Iron" is one field even though
            // CalculateOutput needs both names.
            if(countInputs == filledSlots)
            {
                return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// Makes as many outputs as the smallest charge count among the filled inputs, and takes that
    /// many charges from each filled input. Example: charges 12 and 5 with three empty slots give
    /// numMade 5; slot 1 keeps 7, slot 2 is emptied, and the output holds 5 of currentOutputGUID.
    /// </summary>
    void MakeItems()
    {
        int numMade = 10000;
        if(!inputItem1.isEmpty() && inputItem1.Charges < numMade)
        {
            numMade = inputItem1.Charges;
        }
        if(!inputItem2.isEmpty() && inputItem2.Charges < numMade)
        {
            numMade = inputItem2.Charges;
        }
        if(!inputItem3.isEmpty() && inputItem3.Charges < numMade)
        {
            numMade = inputItem3.Charges;
        }
        if(!inputItem4.isEmpty() && inputItem4.Charges < numMade)
        {
            numMade = inputItem4.Charges;
        }
        if(!inputItem5.isEmpty() && inputItem5.Charges < numMade)
        {
            numMade = inputItem5.Charges;
        }

        // If the value is still 10000, no input was filled; if it is 0, a filled input has no
        // charges. In either case nothing is made or consumed.
        if(numMade == 10000 || numMade == 0)
        {
            return;
        }

        if(!inputItem1.isEmpty())
        {
            inputItem1.Charges -= numMade;
            if(inputItem1.Charges == 0)
            {
                inputItem1.Empty(true);
            }
        }
        if(!inputItem2.isEmpty())
        {
            inputItem2.Charges -= numMade;
            if(inputItem2.Charges == 0)
            {
                inputItem2.Empty(true);
            }
        }
        if(!inputItem3.isEmpty())
        {
            inputItem3.Charges -= numMade;
            if(inputItem3.Charges == 0)
            {
                inputItem3.Empty(true);
            }
        }
        if(!inputItem4.isEmpty())
        {
            inputItem4.Charges -= numMade;
            if(inputItem4.Charges == 0)
            {
                inputItem4.Empty(true);
            }
        }
        if(!inputItem5.isEmpty())
        {
            inputItem5.Charges -= numMade;
            if(inputItem5.Charges == 0)
            {
                inputItem5.Empty(true);
            }
        }
        // The sound and the animTimer reset mark a completed batch, and OnVisibleUpdate reacts to
        // the reset.
        outputItem.Set(new Item { TangibleGUID = currentOutputGUID, Charges = numMade }, false);
        gc.system.sound.Play(EGame.i.getDatabase().getTangible<SoundData>("2888dd324ce2f3"), placeable.GetPosition());
        animTimer.reset();
    }

    /// <summary>
    /// Spawns a world item at the placeable's middle for each non-empty input and for the output,
    /// copying only TangibleGUID and Charges. It then empties that slot so nothing is dropped
    /// twice.
    /// </summary>
    void DropItems()
    {
        if(!inputItem1.isEmpty())
        {
            WorldItem.CreateWorldItem(placeable.Middle.x, placeable.Middle.y, placeable.world, new Item { TangibleGUID = inputItem1.TangibleGUID, Charges = inputItem1.Charges });
            inputItem1.Empty(true);
        }
        if(!inputItem2.isEmpty())
        {
            WorldItem.CreateWorldItem(placeable.Middle.x, placeable.Middle.y, placeable.world, new Item { TangibleGUID = inputItem2.TangibleGUID, Charges = inputItem2.Charges });
            inputItem2.Empty(true);
        }
        if(!inputItem3.isEmpty())
        {
            WorldItem.CreateWorldItem(placeable.Middle.x, placeable.Middle.y, placeable.world, new Item { TangibleGUID = inputItem3.TangibleGUID, Charges = inputItem3.Charges });
            inputItem3.Empty(true);
        }
        if(!inputItem4.isEmpty())
        {
            WorldItem.CreateWorldItem(placeable.Middle.x, placeable.Middle.y, placeable.world, new Item { TangibleGUID = inputItem4.TangibleGUID, Charges = inputItem4.Charges });
            inputItem4.Empty(true);
        }
        if(!inputItem5.isEmpty())
        {
            WorldItem.CreateWorldItem(placeable.Middle.x, placeable.Middle.y, placeable.world, new Item { TangibleGUID = inputItem5.TangibleGUID, Charges = inputItem5.Charges });
            inputItem5.Empty(true);
        }
        if(!outputItem.isEmpty())
        {
            WorldItem.CreateWorldItem(placeable.Middle.x, placeable.Middle.y, placeable.world, new Item { TangibleGUID = outputItem.TangibleGUID, Charges = outputItem.Charges });
            outputItem.Empty(true);
        }
    }

    /// <summary>
    /// Fills inputs 1 to 3 from the local player's inventory using only the fields of recipe 0;
    /// inputs 4 and 5 are not touched. For each slot it finds matching stacks, returns the slot's
    /// current item to the inventory, then takes up to numToFill charges from the stack with the
    /// most charges. It stops at the first slot that has no match or whose old item cannot be
    /// reinserted, and keeps the slots filled so far.
    /// </summary>
    void AutoFill(int numToFill)
    {
        if(EGame.i.getLocalPlayer() == null)
        {
            return;
        }

        Inventory inv = EGame.i.getLocalPlayer().Container.inventory;
        SchematicItemValid[] itemsMatchingCriteria = GetItemsByResourceType(matrixProcessorData.matrixRecipes[0].inputResource1);
        UnityEngine.Debug.Log("Searching for: " + matrixProcessorData.matrixRecipes[0].inputResource1 + " Splitting by Resources found: " + itemsMatchingCriteria.Length);
        if(itemsMatchingCriteria.Length == 0)
        {
            return;
        }
        // What the slot holds goes back to the inventory first, so nothing is lost.
        if(!inputItem1.isEmpty() && !inv.Insert(inputItem1, true, true)) return;

        // The strict > keeps the first of equally large stacks; for charges 8, 15 and 15, index 1
        // is chosen.
        int maxMatch = 0;
        for(int i = 0; i < itemsMatchingCriteria.Length; i ++)
        {
            if(inv[itemsMatchingCriteria[i].slot].Charges > inv[itemsMatchingCriteria[maxMatch].slot].Charges)
            {
                maxMatch = i;
            }
        }

        // Takes min(stack charges, numToFill), so a 15-charge stack with a request of 10 moves 10
        // and leaves 5. RemoveCharge is given only the GUID and the amount, not the chosen slot.
        int takeAmount = Mathf.Min(inv[itemsMatchingCriteria[maxMatch].slot].Charges, numToFill);
        Item takenItem = inv[itemsMatchingCriteria[maxMatch].slot].Copy();
        takenItem.Charges = takeAmount;
        inv.RemoveCharge(takenItem.TangibleGUID, takeAmount);
        inputItem1.Set(takenItem, false);

        // Slots 2 and 3 are filled only when recipe 0 uses that field; a "BLANK" field leaves the
        // slot as it is.
        if(matrixProcessorData.matrixRecipes[0].inputResource2 != "BLANK")
        {
            itemsMatchingCriteria = GetItemsByResourceType(matrixProcessorData.matrixRecipes[0].inputResource2);
            UnityEngine.Debug.Log("Searching for: " + matrixProcessorData.matrixRecipes[0].inputResource2 + " Splitting by Resources found: " + itemsMatchingCriteria.Length);
            if(itemsMatchingCriteria.Length == 0)
            {
                return;
            }
            if(!inputItem2.isEmpty() && !inv.Insert(inputItem2, true, true)) return;
            
            maxMatch = 0;
            for(int i = 0; i < itemsMatchingCriteria.Length; i ++)
            {
                if(inv[itemsMatchingCriteria[i].slot].Charges > inv[itemsMatchingCriteria[maxMatch].slot].Charges)
                {
                    maxMatch = i;
                }
            }
            takeAmount = Mathf.Min(inv[itemsMatchingCriteria[maxMatch].slot].Charges, numToFill);
            Item takenItem2 = inv[itemsMatchingCriteria[maxMatch].slot].Copy();
            takenItem2.Charges = takeAmount;
            inv.RemoveCharge(takenItem2.TangibleGUID, takeAmount);
            inputItem2.Set(takenItem2, false);
        }

        if(matrixProcessorData.matrixRecipes[0].inputResource3 != "BLANK")
        {
            itemsMatchingCriteria = GetItemsByResourceType(matrixProcessorData.matrixRecipes[0].inputResource3);    
            UnityEngine.Debug.Log("Searching for: " + matrixProcessorData.matrixRecipes[0].inputResource3 + " Splitting by Resources found: " + itemsMatchingCriteria.Length);
            if(itemsMatchingCriteria.Length == 0)
            {
                return;
            }
            if(!inputItem3.isEmpty() && !inv.Insert(inputItem3, true, true)) return;
            
            maxMatch = 0;
            for(int i = 0; i < itemsMatchingCriteria.Length; i ++)
            {
                if(inv[itemsMatchingCriteria[i].slot].Charges > inv[itemsMatchingCriteria[maxMatch].slot].Charges)
                {
                    maxMatch = i;
                }
            }
            takeAmount = Mathf.Min(inv[itemsMatchingCriteria[maxMatch].slot].Charges, numToFill);
            Item takenItem3 = inv[itemsMatchingCriteria[maxMatch].slot].Copy();
            takenItem3.Charges = takeAmount;
            inv.RemoveCharge(takenItem3.TangibleGUID, takeAmount);
            inputItem3.Set(takenItem3, false);
        }
    }

    /// <summary>
    /// Joins each inventory item's resource types with a trailing '/', for example "Metal/Iron/".
    /// An item is kept when that string starts with resourceType, and its inventory index and a
    /// "name - charges" label are recorded. Items without data or resource types are skipped. With
    /// no local player the result is null rather than an empty array.
    /// </summary>
    SchematicItemValid[] GetItemsByResourceType(string resourceType)
    {
        if(EGame.i.getLocalPlayer() == null)
        {
            return null;
        }
        List<SchematicItemValid> validItems = new List<SchematicItemValid>();
        Inventory inv = EGame.i.getLocalPlayer().Container.inventory;
        for(int i = 0; i < inv.Count; ++i)
        {
            TangibleData itemData = inv[i].getTangibleData();
            if(itemData == null ||itemData.resourceTypes ==  null)
            {
                continue;
            }
            string itemResources =  string.Empty;
            foreach(string itemResourceType in itemData.resourceTypes)
            {
                itemResources += itemResourceType + "/";
            }
            if(itemResources.StartsWith(resourceType))
            {
                validItems.Add(new SchematicItemValid { info = inv[i].Name + " - " +inv[i].Charges, slot = i});
            }
        }

        return validItems.ToArray();
    }
}
