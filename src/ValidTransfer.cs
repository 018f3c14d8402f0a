/// <summary>An ItemSlot's own check of a drag from source to target; false refuses the drop.</summary>
public delegate bool ValidTransfer(ItemSlot source, ItemSlot target);
