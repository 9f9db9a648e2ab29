/// <summary>
/// One module slot of an EntitySystemType: the part categories it takes.
/// </summary>
public class SystemModuleSlot
{
    public readonly SystemModuleCategory EligibleModuleCategories;

    public SystemModuleSlot(SystemModuleCategory EligibleModuleCategories)
    {
        this.EligibleModuleCategories = EligibleModuleCategories;
    }
}
