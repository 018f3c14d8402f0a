/*
 * Groups GameSlot values into seven fixed sets (inventory, gear, toolbar, crafting, chest,
 * single-item and factory) and answers two questions about a slot: its position inside a given
 * set, and which SlotType group it belongs to. The static constructor fills every set before any
 * SlotInfo member is first used, so both lookups can read the arrays directly. GetGameSlotIndex
 * searches whatever array the caller passes, usually one of these sets. GetSlotType walks the sets
 * in a fixed order and falls back to Special.
 */
using Craft.Buildings;

public class SlotInfo {
	public SlotInfo() {
	}

	/// <summary>
	/// The sets are public, mutable static arrays. Reassigning one or editing its entries changes
	/// what GetSlotType reports, and changes the index callers get when they pass that set.
	/// </summary>
	public static GameSlot[] inventorySlots;
	public static GameSlot[] gearSlots;
	public static GameSlot[] toolbarSlots;
	public static GameSlot[] craftSlots;
	public static GameSlot[] chestSlots;
	public static GameSlot[] singleItemSlots;
	public static GameSlot[] factorySlots;
	/// <summary>
	/// Runs once, before the first access to any SlotInfo member, so the arrays are filled before
	/// either helper reads them.
	/// </summary>
	static SlotInfo() {
		// Each position equals the number in the name, so index i holds Inventory_Slot_i; the 128
		// entries run from 0 to 127. GetGameSlotIndex relies on this order to turn a slot back
		// into its number.
		SlotInfo.inventorySlots = new GameSlot[] { GameSlot.Inventory_Slot_0, GameSlot.Inventory_Slot_1, GameSlot.Inventory_Slot_2, GameSlot.Inventory_Slot_3, GameSlot.Inventory_Slot_4, GameSlot.Inventory_Slot_5, GameSlot.Inventory_Slot_6, GameSlot.Inventory_Slot_7, GameSlot.Inventory_Slot_8, GameSlot.Inventory_Slot_9, GameSlot.Inventory_Slot_10, GameSlot.Inventory_Slot_11, GameSlot.Inventory_Slot_12, GameSlot.Inventory_Slot_13, GameSlot.Inventory_Slot_14, GameSlot.Inventory_Slot_15, GameSlot.Inventory_Slot_16, GameSlot.Inventory_Slot_17, GameSlot.Inventory_Slot_18, GameSlot.Inventory_Slot_19, GameSlot.Inventory_Slot_20, GameSlot.Inventory_Slot_21, GameSlot.Inventory_Slot_22, GameSlot.Inventory_Slot_23, GameSlot.Inventory_Slot_24, GameSlot.Inventory_Slot_25, GameSlot.Inventory_Slot_26, GameSlot.Inventory_Slot_27, GameSlot.Inventory_Slot_28, GameSlot.Inventory_Slot_29, GameSlot.Inventory_Slot_30, GameSlot.Inventory_Slot_31, GameSlot.Inventory_Slot_32, GameSlot.Inventory_Slot_33, GameSlot.Inventory_Slot_34, GameSlot.Inventory_Slot_35, GameSlot.Inventory_Slot_36, GameSlot.Inventory_Slot_37, GameSlot.Inventory_Slot_38, GameSlot.Inventory_Slot_39, GameSlot.Inventory_Slot_40, GameSlot.Inventory_Slot_41, GameSlot.Inventory_Slot_42, GameSlot.Inventory_Slot_43, GameSlot.Inventory_Slot_44, GameSlot.Inventory_Slot_45, GameSlot.Inventory_Slot_46, GameSlot.Inventory_Slot_47, GameSlot.Inventory_Slot_48, GameSlot.Inventory_Slot_49, GameSlot.Inventory_Slot_50, GameSlot.Inventory_Slot_51, GameSlot.Inventory_Slot_52, GameSlot.Inventory_Slot_53, GameSlot.Inventory_Slot_54, GameSlot.Inventory_Slot_55, GameSlot.Inventory_Slot_56, GameSlot.Inventory_Slot_57, GameSlot.Inventory_Slot_58, GameSlot.Inventory_Slot_59, GameSlot.Inventory_Slot_60, GameSlot.Inventory_Slot_61, GameSlot.Inventory_Slot_62, GameSlot.Inventory_Slot_63, GameSlot.Inventory_Slot_64, GameSlot.Inventory_Slot_65, GameSlot.Inventory_Slot_66, GameSlot.Inventory_Slot_67, GameSlot.Inventory_Slot_68, GameSlot.Inventory_Slot_69, GameSlot.Inventory_Slot_70, GameSlot.Inventory_Slot_71, GameSlot.Inventory_Slot_72, GameSlot.Inventory_Slot_73, GameSlot.Inventory_Slot_74, GameSlot.Inventory_Slot_75, GameSlot.Inventory_Slot_76, GameSlot.Inventory_Slot_77, GameSlot.Inventory_Slot_78, GameSlot.Inventory_Slot_79, GameSlot.Inventory_Slot_80, GameSlot.Inventory_Slot_81, GameSlot.Inventory_Slot_82, GameSlot.Inventory_Slot_83, GameSlot.Inventory_Slot_84, GameSlot.Inventory_Slot_85, GameSlot.Inventory_Slot_86, GameSlot.Inventory_Slot_87, GameSlot.Inventory_Slot_88, GameSlot.Inventory_Slot_89, GameSlot.Inventory_Slot_90, GameSlot.Inventory_Slot_91, GameSlot.Inventory_Slot_92, GameSlot.Inventory_Slot_93, GameSlot.Inventory_Slot_94, GameSlot.Inventory_Slot_95, GameSlot.Inventory_Slot_96, GameSlot.Inventory_Slot_97, GameSlot.Inventory_Slot_98, GameSlot.Inventory_Slot_99, GameSlot.Inventory_Slot_100, GameSlot.Inventory_Slot_101, GameSlot.Inventory_Slot_102, GameSlot.Inventory_Slot_103, GameSlot.Inventory_Slot_104, GameSlot.Inventory_Slot_105, GameSlot.Inventory_Slot_106, GameSlot.Inventory_Slot_107, GameSlot.Inventory_Slot_108, GameSlot.Inventory_Slot_109, GameSlot.Inventory_Slot_110, GameSlot.Inventory_Slot_111, GameSlot.Inventory_Slot_112, GameSlot.Inventory_Slot_113, GameSlot.Inventory_Slot_114, GameSlot.Inventory_Slot_115, GameSlot.Inventory_Slot_116, GameSlot.Inventory_Slot_117, GameSlot.Inventory_Slot_118, GameSlot.Inventory_Slot_119, GameSlot.Inventory_Slot_120, GameSlot.Inventory_Slot_121, GameSlot.Inventory_Slot_122, GameSlot.Inventory_Slot_123, GameSlot.Inventory_Slot_124, GameSlot.Inventory_Slot_125, GameSlot.Inventory_Slot_126, GameSlot.Inventory_Slot_127 };
		// Order is Back, Helmet, Chest, Legs, their four Visual counterparts, then Pet and Kit1 to
		// Kit4, 13 in all. For example, GetGameSlotIndex returns 4 for Gear_Slot_Back_Visual.
		SlotInfo.gearSlots = new GameSlot[] { GameSlot.Gear_Slot_Back, GameSlot.Gear_Slot_Helmet, GameSlot.Gear_Slot_Chest, GameSlot.Gear_Slot_Legs, GameSlot.Gear_Slot_Back_Visual, GameSlot.Gear_Slot_Helmet_Visual, GameSlot.Gear_Slot_Chest_Visual, GameSlot.Gear_Slot_Legs_Visual, GameSlot.Gear_Slot_Pet, GameSlot.Gear_Slot_Kit1, GameSlot.Gear_Slot_Kit2, GameSlot.Gear_Slot_Kit3, GameSlot.Gear_Slot_Kit4 };
		// Nine entries, 0 to 8, stored so the index matches the name; the crafting set below does
		// the same for 20 entries, 0 to 19.
		SlotInfo.toolbarSlots = new GameSlot[] { GameSlot.Toolbar_Slot_0, GameSlot.Toolbar_Slot_1, GameSlot.Toolbar_Slot_2, GameSlot.Toolbar_Slot_3, GameSlot.Toolbar_Slot_4, GameSlot.Toolbar_Slot_5, GameSlot.Toolbar_Slot_6, GameSlot.Toolbar_Slot_7, GameSlot.Toolbar_Slot_8 };
		SlotInfo.craftSlots = new GameSlot[] { GameSlot.Crafting_Slot_0, GameSlot.Crafting_Slot_1, GameSlot.Crafting_Slot_2, GameSlot.Crafting_Slot_3, GameSlot.Crafting_Slot_4, GameSlot.Crafting_Slot_5, GameSlot.Crafting_Slot_6, GameSlot.Crafting_Slot_7, GameSlot.Crafting_Slot_8, GameSlot.Crafting_Slot_9, GameSlot.Crafting_Slot_10, GameSlot.Crafting_Slot_11, GameSlot.Crafting_Slot_12, GameSlot.Crafting_Slot_13, GameSlot.Crafting_Slot_14, GameSlot.Crafting_Slot_15, GameSlot.Crafting_Slot_16, GameSlot.Crafting_Slot_17, GameSlot.Crafting_Slot_18, GameSlot.Crafting_Slot_19 };
		// Runs from 0 to 64 inclusive, so the set holds 65 slots and an index from it can reach
		// 64.
		SlotInfo.chestSlots = new GameSlot[] { GameSlot.Chest_Slot_0, GameSlot.Chest_Slot_1, GameSlot.Chest_Slot_2, GameSlot.Chest_Slot_3, GameSlot.Chest_Slot_4, GameSlot.Chest_Slot_5, GameSlot.Chest_Slot_6, GameSlot.Chest_Slot_7, GameSlot.Chest_Slot_8, GameSlot.Chest_Slot_9, GameSlot.Chest_Slot_10, GameSlot.Chest_Slot_11, GameSlot.Chest_Slot_12, GameSlot.Chest_Slot_13, GameSlot.Chest_Slot_14, GameSlot.Chest_Slot_15, GameSlot.Chest_Slot_16, GameSlot.Chest_Slot_17, GameSlot.Chest_Slot_18, GameSlot.Chest_Slot_19, GameSlot.Chest_Slot_20, GameSlot.Chest_Slot_21, GameSlot.Chest_Slot_22, GameSlot.Chest_Slot_23, GameSlot.Chest_Slot_24, GameSlot.Chest_Slot_25, GameSlot.Chest_Slot_26, GameSlot.Chest_Slot_27, GameSlot.Chest_Slot_28, GameSlot.Chest_Slot_29, GameSlot.Chest_Slot_30, GameSlot.Chest_Slot_31, GameSlot.Chest_Slot_32, GameSlot.Chest_Slot_33, GameSlot.Chest_Slot_34, GameSlot.Chest_Slot_35, GameSlot.Chest_Slot_36, GameSlot.Chest_Slot_37, GameSlot.Chest_Slot_38, GameSlot.Chest_Slot_39, GameSlot.Chest_Slot_40, GameSlot.Chest_Slot_41, GameSlot.Chest_Slot_42, GameSlot.Chest_Slot_43, GameSlot.Chest_Slot_44, GameSlot.Chest_Slot_45, GameSlot.Chest_Slot_46, GameSlot.Chest_Slot_47, GameSlot.Chest_Slot_48, GameSlot.Chest_Slot_49, GameSlot.Chest_Slot_50, GameSlot.Chest_Slot_51, GameSlot.Chest_Slot_52, GameSlot.Chest_Slot_53, GameSlot.Chest_Slot_54, GameSlot.Chest_Slot_55, GameSlot.Chest_Slot_56, GameSlot.Chest_Slot_57, GameSlot.Chest_Slot_58, GameSlot.Chest_Slot_59, GameSlot.Chest_Slot_60, GameSlot.Chest_Slot_61, GameSlot.Chest_Slot_62, GameSlot.Chest_Slot_63, GameSlot.Chest_Slot_64 };
		// GetGameSlotIndex returns 0 for SkiffPad_Feeder and 1 to 8 for StarGate_1 to StarGate_8,
		// so the gate numbers and indexes agree.
		SlotInfo.singleItemSlots = new GameSlot[] { GameSlot.SkiffPad_Feeder, GameSlot.StarGate_1, GameSlot.StarGate_2, GameSlot.StarGate_3, GameSlot.StarGate_4, GameSlot.StarGate_5, GameSlot.StarGate_6, GameSlot.StarGate_7, GameSlot.StarGate_8 };
		// The five inputs take indexes 0 to 4, and Factory_Output is last at 5.
		SlotInfo.factorySlots = new GameSlot[] { GameSlot.Factory_Input_1, GameSlot.Factory_Input_2, GameSlot.Factory_Input_3, GameSlot.Factory_Input_4, GameSlot.Factory_Input_5, GameSlot.Factory_Output };
	}
	/// <summary>
	/// Linear search that returns the first position holding slot, or -1 if no position does. For
	/// example, Toolbar_Slot_3 gives 3 in toolbarSlots and -1 in chestSlots. An empty set returns
	/// -1, and a null set throws when its Length is read.
	/// </summary>
	public static int GetGameSlotIndex(GameSlot slot, GameSlot[] slotSet) {
		for(int i = 0; i < slotSet.Length; ++i) {
			if(slotSet[i] == slot)
				return i;
		}
		return -1;
	}
	/// <summary>
	/// Returns the group of the first set, in the order below, that contains slot, so an earlier
	/// check wins if a value sits in two sets. A miss scans all 250 stored entries (128 + 13 + 9 +
	/// 20 + 65 + 9 + 6).
	/// </summary>
	public static SlotType GetSlotType(GameSlot slot) {
		foreach(var c in SlotInfo.inventorySlots) {
			if(slot == c)
				return SlotType.Inventory;
		}
		foreach(var c in SlotInfo.gearSlots) {
			if(slot == c)
				return SlotType.Gear;
		}
		foreach(var c in SlotInfo.toolbarSlots) {
			if(slot == c)
				return SlotType.Toolbar;
		}
		foreach(var c in SlotInfo.craftSlots) {
			if(slot == c)
				return SlotType.Crafting;
		}
		foreach(var c in SlotInfo.chestSlots) {
			if(slot == c)
				return SlotType.Chest;
		}
		foreach(var c in SlotInfo.singleItemSlots) {
			if(slot == c)
				return SlotType.SingleItem;
		}
		foreach(var c in SlotInfo.factorySlots) {
			if(slot == c)
				return SlotType.Factory;
		}
		// Any slot that is in none of the seven sets, including GameSlot values never added to a
		// set, is reported as Special.
		return SlotType.Special;
	}
}
