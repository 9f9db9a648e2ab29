using System;
using UnityEngine;

/// <summary>
/// The changing state of a system (a weapon, shields ...): the official copy and the AI's, as
/// for units.
/// </summary>
public class AIMutableSystemData
{
    public readonly EntitySystem ParentSystem;
    private readonly bool isForAI;

    public int AmmoSpent = 0;
    /// <summary>Turns the system stays disabled; 0 when usable.</summary>
    public int IsDisabled = 0;

    public AIMutableSystemData( EntitySystem ParentSystem, bool IsForAI )
    {
        this.ParentSystem = ParentSystem;
        this.isForAI = IsForAI;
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

    /// <summary>
    /// The parts of this system, plus the chassis and the mission effects of the unit that carries
    /// it, then scaled by the exo-wide stat that enhances this one (as ExoPod.GetUnitScopeStat does).
    /// </summary>
    public float GetSystemScopeStat( ModuleEffectType StatType, float BaseValue )
    {
        float Result = this.GetSumOfAllEffectsOfType( StatType );
        GameEntity Entity = this.ParentSystem.ParentEntity;
        if ( Entity != null )
            Result += Entity.TypeData.GetSumOfInherentEffectsOfType( StatType )
                + Entity.GetMutable( this.isForAI ).GetSumOfMissionEffectsOfType( StatType, this.ParentSystem.TypeData.Category );
        ModuleEffectType Enhancer = ModuleEffectTypeData.Lookup[(int)StatType].IsEnhancedByThisExoScopeStat;
        if ( Enhancer != ModuleEffectType.None )
        {
            float Bonus = 0;
            if ( Entity != null )
                Bonus = Entity.GetMutable( this.isForAI ).GetUnitScopeStat( Enhancer, 0 );
            else if ( this.ParentSystem.GetParentExo() != null )
                Bonus = this.ParentSystem.GetParentExo().GetUnitScopeStat( Enhancer, 0 );
            Result *= 1f + Bonus;
            if ( ModuleEffectTypeData.Lookup[(int)StatType].ExoScopeEnhancementAppliesToBaseValueToo )
                Result += BaseValue * Bonus;
        }
        return Result;
    }

    /// <summary>The type's power, scaled by the robot's level and raised by the percentage stats.</summary>
    public float GetEffectiveAttackPower()
    {
        if ( this.ParentSystem.TypeData.AttackPower <= 0 )
            return 0;
        float Result = this.ParentSystem.TypeData.AttackPower;
        if ( this.ParentSystem.ParentEntity != null )
            Result *= this.ParentSystem.ParentEntity.TypeData.GetAttackMultiplierForCurrentRobotLevel();
        return Result * ( 1f + this.GetSystemScopeStat( ModuleEffectType.IncreaseAttackPower, 0 )
            + this.GetSystemScopeStat( ModuleEffectType.IncreaseAttackPowerCumulative, 0 ) );
    }

    /// <summary>In tiles (Manhattan distance); robots gain range with their level.</summary>
    public int GetEffectiveAttackRange()
    {
        int Result = this.ParentSystem.TypeData.AttackRange;
        if ( Result <= 0 )
            return 0;
        GameEntity Entity = this.ParentSystem.ParentEntity;
        if ( Entity != null && Entity.TypeData.RobotLevelIndex >= 0 )
            Result += Entity.TypeData.GetAddedRangeForRobotLevel( Result );
        return Result + Mathf.RoundToInt( this.GetSystemScopeStat( ModuleEffectType.IncreaseAttackRange, Result ) );
    }

    public int GetEffectiveMaxAmmo()
    {
        int Result = this.ParentSystem.TypeData.MaxAmmoCapacity;
        if ( Result <= 0 )
            return 0;
        return Result + Mathf.RoundToInt( this.GetSystemScopeStat( ModuleEffectType.IncreaseAmmoCapacity, Result ) );
    }

    public int CalculateCurrentAmmo()
    {
        return this.GetEffectiveMaxAmmo() - this.AmmoSpent;
    }

    /// <summary>0 for a weapon without area of effect.</summary>
    public int GetEffectiveSplashDamageRadius()
    {
        if ( this.GetEffectiveAreaOfEffectType() == AOEType.None )
            return 0;
        return Math.Max( 0, this.ParentSystem.TypeData.AreaOfEffect_SplashDamageDistance )
            + Mathf.RoundToInt( this.GetSystemScopeStat( ModuleEffectType.IncreaseAreaOfEffect, 0 ) );
    }

    /// <summary>The type's shape, unless a part gives another (the strongest of those wins).</summary>
    public AOEType GetEffectiveAreaOfEffectType()
    {
        AOEType Result = this.ParentSystem.TypeData.AreaOfEffect_Type;
        float Best = 0;
        for ( ModuleEffectType Type = ModuleEffectType.AOEType_Diagonal; Type <= ModuleEffectType.AOEType_Radial; Type++ )
        {
            float Value = this.GetSystemScopeStat( Type, 0 );
            if ( Value <= Best )
                continue;
            Best = Value;
            Result = Type == ModuleEffectType.AOEType_Diagonal ? AOEType.Diagonal : Type == ModuleEffectType.AOEType_Line ? AOEType.Line : AOEType.Radial;
        }
        return Result;
    }

    /// <summary>How far from the base tile splash must be looked for; 0 or less for a single tile.</summary>
    public int GetMaxAreaToCheckForSplashRadius()
    {
        switch ( this.GetEffectiveAreaOfEffectType() )
        {
            case AOEType.None: return 0;
            case AOEType.ShotgunConical: return this.GetEffectiveAttackRange();
            case AOEType.VolatizerConical: return this.GetEffectiveAttackRange() + this.GetEffectiveSplashDamageRadius();
            default: return this.GetEffectiveSplashDamageRadius();
        }
    }

    /// <summary>
    /// The tile the splash spreads from when aiming at TargetTile; never null. The cones that fan
    /// out from the shooter spread from the shooter's tile.
    /// </summary>
    public WorldMapTile GetBaseTileForSplash( WorldMapTile TargetTile )
    {
        AOEType Type = this.GetEffectiveAreaOfEffectType();
        WorldMapTile Own = this.ParentSystem.ParentEntity == null ? null : this.ParentSystem.ParentEntity.GetMutable( this.isForAI ).CurrentMapTile;
        if ( Own != null && ( Type == AOEType.ShotgunConical || Type == AOEType.VolatizerConical ) )
            return Own;
        return TargetTile;
    }
}
