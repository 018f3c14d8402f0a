/// <summary>The crafting panel's hopper slots.</summary>
public static class CraftUIAPI
{
	public static void Bind()
	{
	}

	/// <summary>Transfer check of the hopper slots (an ItemSlot's validTransfer): the hopper takes any item.</summary>
	public static bool ValidateSlot(ItemSlot source, ItemSlot target)
	{
		return source != null && target != null;
	}

	/// <summary>An item dropped on a hopper slot swaps with it, or merges into a stack of the same item.</summary>
	public static void OnSwapAndMerge(ItemSlot source, ItemSlot target)
	{
		ItemDropRules.OnSwapAndMerge(true, source, target);
	}
}
