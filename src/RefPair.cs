/// <summary>
/// A class, not a struct, so a pair kept in a list or dictionary can be changed in place.
/// </summary>
public class RefPair<LeftType, RightType>
{
    public LeftType LeftItem;
    public RightType RightItem;

    public static RefPair<LeftType, RightType> Create( LeftType LeftItem, RightType RightItem )
    {
        RefPair<LeftType, RightType> Result = new RefPair<LeftType, RightType>();
        Result.LeftItem = LeftItem;
        Result.RightItem = RightItem;
        return Result;
    }
}
