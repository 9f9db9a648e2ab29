/// <summary>
/// What a ring-menu item stands for on a given unit.
/// </summary>
public static class RingMenuItemTypeExtensions
{
    /// <summary>
    /// UseSystemN is the unit's Nth weapon system, counted over the weapon slots in order; null for
    /// other items and for weapons the unit lacks. Both copies of state share the systems, so
    /// IsForAI finds the same one.
    /// </summary>
    public static EntitySystem GetSystemFrom( this RingMenuItemType Item, GameEntity Entity, bool IsForAI )
    {
        if ( Entity == null || Item < RingMenuItemType.UseSystem1 || Item > RingMenuItemType.UseSystem5 )
            return null;
        int WeaponsToSkip = Item - RingMenuItemType.UseSystem1;
        for ( int i = 0; i < Entity.Systems.Count; i++ )
        {
            EntitySystem System = Entity.Systems[i];
            if ( System == null || System.TypeData.Category != EntitySystemCategory.Weapon )
                continue;
            if ( WeaponsToSkip-- == 0 )
                return System;
        }
        return null;
    }

    /// <summary>True when the unit has the weapon the item stands for.</summary>
    public static bool GetIsApplicableTo( this RingMenuItemType Item, GameEntity Entity, bool IsForAI )
    {
        return Item.GetSystemFrom( Entity, IsForAI ) != null;
    }
}
