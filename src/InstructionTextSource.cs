/// <summary>
/// For printing to screen
/// </summary>
public enum InstructionTextSource
{
    /// <summary>
    /// None is 0 and means no instruction text.
    /// </summary>
    None,
    FilledSlot,
    UnfilledSlot,
    InventoryItem
}
