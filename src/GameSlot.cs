/// <summary>
/// Every item slot the UI page shows, by name (an ItemSlot's id is its GameSlot's name). Groups follow
/// SlotInfo's arrays in their order, so each gear slot's _Visual copy is 4 values after it.
/// </summary>
public enum GameSlot
{
	/// <summary>
	/// The 128 inventory slots take the values 0 to 127, so Inventory_Slot_n has the value n.
	/// Inserting a name anywhere in this enum shifts every value after it.
	/// </summary>
	Inventory_Slot_0, Inventory_Slot_1, Inventory_Slot_2, Inventory_Slot_3, Inventory_Slot_4, Inventory_Slot_5, Inventory_Slot_6, Inventory_Slot_7,
	Inventory_Slot_8, Inventory_Slot_9, Inventory_Slot_10, Inventory_Slot_11, Inventory_Slot_12, Inventory_Slot_13, Inventory_Slot_14, Inventory_Slot_15,
	Inventory_Slot_16, Inventory_Slot_17, Inventory_Slot_18, Inventory_Slot_19, Inventory_Slot_20, Inventory_Slot_21, Inventory_Slot_22, Inventory_Slot_23,
	Inventory_Slot_24, Inventory_Slot_25, Inventory_Slot_26, Inventory_Slot_27, Inventory_Slot_28, Inventory_Slot_29, Inventory_Slot_30, Inventory_Slot_31,
	Inventory_Slot_32, Inventory_Slot_33, Inventory_Slot_34, Inventory_Slot_35, Inventory_Slot_36, Inventory_Slot_37, Inventory_Slot_38, Inventory_Slot_39,
	Inventory_Slot_40, Inventory_Slot_41, Inventory_Slot_42, Inventory_Slot_43, Inventory_Slot_44, Inventory_Slot_45, Inventory_Slot_46, Inventory_Slot_47,
	Inventory_Slot_48, Inventory_Slot_49, Inventory_Slot_50, Inventory_Slot_51, Inventory_Slot_52, Inventory_Slot_53, Inventory_Slot_54, Inventory_Slot_55,
	Inventory_Slot_56, Inventory_Slot_57, Inventory_Slot_58, Inventory_Slot_59, Inventory_Slot_60, Inventory_Slot_61, Inventory_Slot_62, Inventory_Slot_63,
	Inventory_Slot_64, Inventory_Slot_65, Inventory_Slot_66, Inventory_Slot_67, Inventory_Slot_68, Inventory_Slot_69, Inventory_Slot_70, Inventory_Slot_71,
	Inventory_Slot_72, Inventory_Slot_73, Inventory_Slot_74, Inventory_Slot_75, Inventory_Slot_76, Inventory_Slot_77, Inventory_Slot_78, Inventory_Slot_79,
	Inventory_Slot_80, Inventory_Slot_81, Inventory_Slot_82, Inventory_Slot_83, Inventory_Slot_84, Inventory_Slot_85, Inventory_Slot_86, Inventory_Slot_87,
	Inventory_Slot_88, Inventory_Slot_89, Inventory_Slot_90, Inventory_Slot_91, Inventory_Slot_92, Inventory_Slot_93, Inventory_Slot_94, Inventory_Slot_95,
	Inventory_Slot_96, Inventory_Slot_97, Inventory_Slot_98, Inventory_Slot_99, Inventory_Slot_100, Inventory_Slot_101, Inventory_Slot_102, Inventory_Slot_103,
	Inventory_Slot_104, Inventory_Slot_105, Inventory_Slot_106, Inventory_Slot_107, Inventory_Slot_108, Inventory_Slot_109, Inventory_Slot_110, Inventory_Slot_111,
	Inventory_Slot_112, Inventory_Slot_113, Inventory_Slot_114, Inventory_Slot_115, Inventory_Slot_116, Inventory_Slot_117, Inventory_Slot_118, Inventory_Slot_119,
	Inventory_Slot_120, Inventory_Slot_121, Inventory_Slot_122, Inventory_Slot_123, Inventory_Slot_124, Inventory_Slot_125, Inventory_Slot_126, Inventory_Slot_127,
	/// <summary>
	/// The gear slots take 128 to 140 in GearSlot's order, so a value minus 128 gives the GearSlot
	/// index. For example, Gear_Slot_Back is 128 (Base_Outfit, 0), Gear_Slot_Chest_Visual is 134
	/// (Chest_Visual, 6) and Gear_Slot_Kit3 is 139 (Kit3, 11).
	/// </summary>
	Gear_Slot_Back, Gear_Slot_Helmet, Gear_Slot_Chest, Gear_Slot_Legs, Gear_Slot_Back_Visual, Gear_Slot_Helmet_Visual, Gear_Slot_Chest_Visual, Gear_Slot_Legs_Visual,
	/// <summary>
	/// Gear_Slot_Pet is 136 (GearSlot.Pet, 8). The nine toolbar slots start right after
	/// Gear_Slot_Kit4, at 141.
	/// </summary>
	Gear_Slot_Pet, Gear_Slot_Kit1, Gear_Slot_Kit2, Gear_Slot_Kit3, Gear_Slot_Kit4, Toolbar_Slot_0, Toolbar_Slot_1, Toolbar_Slot_2,
	/// <summary>
	/// Toolbar_Slot_8 is 149. The twenty crafting slots follow, taking 150 to 169.
	/// </summary>
	Toolbar_Slot_3, Toolbar_Slot_4, Toolbar_Slot_5, Toolbar_Slot_6, Toolbar_Slot_7, Toolbar_Slot_8, Crafting_Slot_0, Crafting_Slot_1,
	Crafting_Slot_2, Crafting_Slot_3, Crafting_Slot_4, Crafting_Slot_5, Crafting_Slot_6, Crafting_Slot_7, Crafting_Slot_8, Crafting_Slot_9,
	Crafting_Slot_10, Crafting_Slot_11, Crafting_Slot_12, Crafting_Slot_13, Crafting_Slot_14, Crafting_Slot_15, Crafting_Slot_16, Crafting_Slot_17,
	/// <summary>
	/// There are 65 chest slots, from Chest_Slot_0 at 170 to Chest_Slot_64 at 234, so a chest index
	/// is the value minus 170.
	/// </summary>
	Crafting_Slot_18, Crafting_Slot_19, Chest_Slot_0, Chest_Slot_1, Chest_Slot_2, Chest_Slot_3, Chest_Slot_4, Chest_Slot_5,
	Chest_Slot_6, Chest_Slot_7, Chest_Slot_8, Chest_Slot_9, Chest_Slot_10, Chest_Slot_11, Chest_Slot_12, Chest_Slot_13,
	Chest_Slot_14, Chest_Slot_15, Chest_Slot_16, Chest_Slot_17, Chest_Slot_18, Chest_Slot_19, Chest_Slot_20, Chest_Slot_21,
	Chest_Slot_22, Chest_Slot_23, Chest_Slot_24, Chest_Slot_25, Chest_Slot_26, Chest_Slot_27, Chest_Slot_28, Chest_Slot_29,
	Chest_Slot_30, Chest_Slot_31, Chest_Slot_32, Chest_Slot_33, Chest_Slot_34, Chest_Slot_35, Chest_Slot_36, Chest_Slot_37,
	Chest_Slot_38, Chest_Slot_39, Chest_Slot_40, Chest_Slot_41, Chest_Slot_42, Chest_Slot_43, Chest_Slot_44, Chest_Slot_45,
	Chest_Slot_46, Chest_Slot_47, Chest_Slot_48, Chest_Slot_49, Chest_Slot_50, Chest_Slot_51, Chest_Slot_52, Chest_Slot_53,
	Chest_Slot_54, Chest_Slot_55, Chest_Slot_56, Chest_Slot_57, Chest_Slot_58, Chest_Slot_59, Chest_Slot_60, Chest_Slot_61,
	/// <summary>
	/// The machine slots follow the chests: SkiffPad_Feeder is 235, and StarGate_1 to StarGate_8
	/// are 236 to 243.
	/// </summary>
	Chest_Slot_62, Chest_Slot_63, Chest_Slot_64, SkiffPad_Feeder, StarGate_1, StarGate_2, StarGate_3, StarGate_4,
	/// <summary>
	/// Factory_Input_1 to Factory_Input_5 are 244 to 248, and Factory_Output comes next at 249.
	/// </summary>
	StarGate_5, StarGate_6, StarGate_7, StarGate_8, Factory_Input_1, Factory_Input_2, Factory_Input_3, Factory_Input_4,
	/// <summary>
	/// ItemFeeder_Input_1 is 250, the recombiner's two inputs and output are 251 to 253, and Trash
	/// is the last value at 254.
	/// </summary>
	Factory_Input_5, Factory_Output, ItemFeeder_Input_1, Recombiner_Input_1, Recombiner_Input_2, Recombiner_Output, Trash
}
