/// <summary>
/// One system slot of a unit type: the system a new unit (or exo pod) gets there, and the kind
/// of system the slot is for.
/// </summary>
public class EntitySystemSlot
{
    public readonly EntitySystemType DefaultSystemType;
    public readonly EntitySystemCategory Category;

    public EntitySystemSlot(EntitySystemType DefaultSystemType, EntitySystemCategory Category)
    {
        this.DefaultSystemType = DefaultSystemType;
        this.Category = Category;
    }
}
