using System;

/// <summary>
/// The changing state of a system (a weapon, shields ...): the official copy and the AI's, as
/// for units.
/// </summary>
public class AIMutableSystemData
{
    public readonly EntitySystem ParentSystem;

    public int AmmoSpent = 0;
    /// <summary>Turns the system stays disabled; 0 when usable.</summary>
    public int IsDisabled = 0;

    public AIMutableSystemData( EntitySystem ParentSystem, bool IsForAI )
    {
        this.ParentSystem = ParentSystem;
    }

    public void CopyTo( AIMutableSystemData Target )
    {
        Target.AmmoSpent = this.AmmoSpent;
        Target.IsDisabled = this.IsDisabled;
    }

    /// <summary>The sum of the effect over the parts installed in this system.</summary>
    public float GetSumOfAllEffectsOfType( ModuleEffectType Type )
    {
        float Result = 0;
        for ( int i = 0; i < this.ParentSystem.Modules.Count; i++ )
        {
            if ( this.ParentSystem.Modules[i] != null )
                Result += this.ParentSystem.Modules[i].GetSumOfEffectsOfType( Type );
        }
        return Result;
    }

    public float GetSystemScopeStat( ModuleEffectType StatType, float BaseValue )
    {
        throw new NotImplementedException( "[orders]" );
    }

    public float GetEffectiveAttackPower()
    {
        throw new NotImplementedException( "[orders]" );
    }

    public int GetEffectiveAttackRange()
    {
        throw new NotImplementedException( "[orders]" );
    }

    public int GetEffectiveMaxAmmo()
    {
        throw new NotImplementedException( "[orders]" );
    }

    public int CalculateCurrentAmmo()
    {
        return this.GetEffectiveMaxAmmo() - this.AmmoSpent;
    }

    public int GetEffectiveSplashDamageRadius()
    {
        throw new NotImplementedException( "[orders]" );
    }

    public AOEType GetEffectiveAreaOfEffectType()
    {
        throw new NotImplementedException( "[orders]" );
    }

    /// <summary>How far from the base tile splash must be looked for; 0 or less for a single tile.</summary>
    public int GetMaxAreaToCheckForSplashRadius()
    {
        throw new NotImplementedException( "[orders]" );
    }

    /// <summary>The tile the splash spreads from when aiming at TargetTile; never null.</summary>
    public WorldMapTile GetBaseTileForSplash( WorldMapTile TargetTile )
    {
        throw new NotImplementedException( "[orders]" );
    }
}
