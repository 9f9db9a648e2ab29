using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The changing state of a unit. Each unit has two: the official one (drawn, saved, the same on
/// every machine) and one the AI may change freely while it plans.
/// </summary>
public class AIMutableGameEntityData
{
    private readonly GameEntity entity;
    private readonly bool isForAI;

    public WorldMapTile CurrentMapTile = null;
    public FactionOwnership FactionOwnership = FactionOwnership.None;
    public int HealthLost = 0;
    public int DamageTakenThatIsEligibleForRegen = 0;
    public bool ForcedAlertBySentry = false;
    public int NumberOfAttacksMade = 0;
    public int NumberOfActionsTaken = 0;
    public int SpentStealthTurns = 0;
    public int SpentHackingPoints = 0;
    public int SpentSentryTurretPoints = 0;
    public int SpentMineLayerPoints = 0;
    public int SpentVirusPoints = 0;
    public bool CurrentlyInStealth = false;
    public bool BrokeStealthLastTurn = false;
    public int RobotOnly_RobotStealthTimeLeft = 0;
    public int ParalysisTimeRemaining = 0;
    /// <summary>Length while the unit may move in any direction.</summary>
    public FourDirection CanOnlyMoveInXDirection = FourDirection.Length;
    public int MissionEffectsAdded = 0;
    public readonly List<ModuleEffect> EffectsAppliedForDurationOfMission = new List<ModuleEffect>();

    public AIMutableGameEntityData( GameEntity Entity, bool IsForAI )
    {
        this.entity = Entity;
        this.isForAI = IsForAI;
    }

    /// <summary>Copies every field, the tile included; the effect list is copied, not shared.</summary>
    public void CopyTo( AIMutableGameEntityData Target )
    {
        Target.CurrentMapTile = this.CurrentMapTile;
        Target.FactionOwnership = this.FactionOwnership;
        Target.HealthLost = this.HealthLost;
        Target.DamageTakenThatIsEligibleForRegen = this.DamageTakenThatIsEligibleForRegen;
        Target.ForcedAlertBySentry = this.ForcedAlertBySentry;
        Target.NumberOfAttacksMade = this.NumberOfAttacksMade;
        Target.NumberOfActionsTaken = this.NumberOfActionsTaken;
        Target.SpentStealthTurns = this.SpentStealthTurns;
        Target.SpentHackingPoints = this.SpentHackingPoints;
        Target.SpentSentryTurretPoints = this.SpentSentryTurretPoints;
        Target.SpentMineLayerPoints = this.SpentMineLayerPoints;
        Target.SpentVirusPoints = this.SpentVirusPoints;
        Target.CurrentlyInStealth = this.CurrentlyInStealth;
        Target.BrokeStealthLastTurn = this.BrokeStealthLastTurn;
        Target.RobotOnly_RobotStealthTimeLeft = this.RobotOnly_RobotStealthTimeLeft;
        Target.ParalysisTimeRemaining = this.ParalysisTimeRemaining;
        Target.CanOnlyMoveInXDirection = this.CanOnlyMoveInXDirection;
        Target.MissionEffectsAdded = this.MissionEffectsAdded;
        Target.EffectsAppliedForDurationOfMission.Clear();
        Target.EffectsAppliedForDurationOfMission.AddRange( this.EffectsAppliedForDurationOfMission );
    }

    /// <summary>The type's health (robots scaled by their level) raised by the max-health stats.</summary>
    public int CalculateMaxHealth()
    {
        int Base = this.entity.TypeData.GetMaxHealthAdjustedForLineageLevel();
        return Base + Mathf.RoundToInt( this.GetUnitScopeStat( ModuleEffectType.IncreaseMaxHealth, Base ) );
    }

    public int CalculateCurrentHealth()
    {
        return this.CalculateMaxHealth() - this.HealthLost;
    }

    /// <summary>The sum of the effect over the chassis, the unit's systems and its mission effects.</summary>
    public int GetUnitScopeStatInt( ModuleEffectType StatType )
    {
        return Mathf.RoundToInt( this.GetUnitScopeStat( StatType, 0 ) );
    }

    /// <summary>
    /// As ExoPod.GetUnitScopeStat, over the unit's own systems, plus its mission effects.
    /// </summary>
    public float GetUnitScopeStat( ModuleEffectType StatType, float BaseValue )
    {
        float Result = this.entity.TypeData.GetSumOfInherentEffectsOfType( StatType ) + this.GetSumOfMissionEffectsOfType( StatType, EntitySystemCategory.None );
        for ( int i = 0; i < this.entity.Systems.Count; i++ )
        {
            if ( this.entity.Systems[i] != null )
                Result += this.entity.Systems[i].GetMutable( this.isForAI ).GetSumOfAllEffectsOfType( StatType );
        }
        ModuleEffectTypeData Data = ModuleEffectTypeData.Lookup[(int)StatType];
        if ( Data.IsEnhancedByThisExoScopeStat != ModuleEffectType.None )
        {
            float Bonus = this.GetUnitScopeStat( Data.IsEnhancedByThisExoScopeStat, 0 );
            Result *= 1f + Bonus;
            if ( Data.ExoScopeEnhancementAppliesToBaseValueToo )
                Result += BaseValue * Bonus;
        }
        return Result;
    }

    /// <summary>
    /// Mission effects of the type; with a system category, only those limited to that kind of
    /// system or to none.
    /// </summary>
    public float GetSumOfMissionEffectsOfType( ModuleEffectType StatType, EntitySystemCategory SystemCategory )
    {
        float Result = 0;
        for ( int i = 0; i < this.EffectsAppliedForDurationOfMission.Count; i++ )
        {
            ModuleEffect Effect = this.EffectsAppliedForDurationOfMission[i];
            if ( Effect.TypeData.Type == StatType && ( SystemCategory == EntitySystemCategory.None || Effect.SystemCategory == EntitySystemCategory.None || Effect.SystemCategory == SystemCategory ) )
                Result += Effect.Magnitude;
        }
        return Result;
    }

    /// <summary>
    /// For the effects that act by being there (MovementDisabled, AttackDisabled): the chassis
    /// carries them with magnitude 0.
    /// </summary>
    public bool GetHasEffectOfType( ModuleEffectType Type )
    {
        for ( int i = 0; i < this.EffectsAppliedForDurationOfMission.Count; i++ )
        {
            if ( this.EffectsAppliedForDurationOfMission[i].TypeData.Type == Type )
                return true;
        }
        for ( int i = 0; i < this.entity.TypeData.InherentEffects.Count; i++ )
        {
            if ( this.entity.TypeData.InherentEffects[i].TypeData.Type == Type )
                return true;
        }
        return false;
    }

    /// <summary>Lasts until the mission ends.</summary>
    public void AddMissionEffect( ModuleEffectType Type, float Magnitude )
    {
        this.EffectsAppliedForDurationOfMission.Add( ModuleEffect.Create( Type, EntitySystemCategory.None, Magnitude ) );
        this.MissionEffectsAdded++;
    }

    public int GetManhattanTo( GameEntity Other )
    {
        return this.CurrentMapTile.GetManhattanTo( Other.GetMutable( this.isForAI ).CurrentMapTile );
    }

    public int GetEffectiveHackingRemainingCapacity()
    {
        return this.GetUnitScopeStatInt( ModuleEffectType.IncreaseMaxHackingPoints ) - this.SpentHackingPoints;
    }

    public int GetEffectiveVirusRemainingCapacity()
    {
        return this.GetUnitScopeStatInt( ModuleEffectType.IncreaseVirusLevel ) - this.SpentVirusPoints;
    }

    public int GetEffectiveSentryTurretRemainingCapacity()
    {
        return this.GetUnitScopeStatInt( ModuleEffectType.IncreaseMaxSentryTurretPoints ) - this.SpentSentryTurretPoints;
    }

    public int GetEffectiveMineRemainingCapacity()
    {
        return this.GetUnitScopeStatInt( ModuleEffectType.IncreaseMaxMineLayerPoints ) - this.SpentMineLayerPoints;
    }

    public bool GetEffectiveCanDoAnotherStealthAction()
    {
        return this.GetUnitScopeStatInt( ModuleEffectType.IncreaseMaxStoredStealthTurns ) - this.SpentStealthTurns > 0;
    }

    /// <summary>
    /// Turrets and mines a unit places grow with its exo-wide computer stat: that fraction on
    /// their power and health, and a tile of range and a shot of ammo for each tenth of it.
    /// </summary>
    public float GetEffectiveSpawnedUnitStrengthBoost()
    {
        return this.GetUnitScopeStat( ModuleEffectType.IncreaseAllComputerStats_ExoWide, 0 );
    }

    public int GetEffectiveSpawnedUnitRangeBoost()
    {
        return Mathf.FloorToInt( this.GetEffectiveSpawnedUnitStrengthBoost() * 10 );
    }

    public float GetEffectiveSpawnedUnitAmmoBoost()
    {
        return Mathf.Floor( this.GetEffectiveSpawnedUnitStrengthBoost() * 10 );
    }

    /// <summary>Units on the players' side and robots turned from their starting side are always on alert.</summary>
    public AlertConditionType GetEffectiveAlertConditionType()
    {
        if ( this.FactionOwnership == FactionOwnership.PlayerSquad || this.FactionOwnership != this.entity.TypeData.RobotStartingFaction )
            return AlertConditionType.IsAbsolutelyAlwaysAlerted;
        return this.entity.TypeData.AlertConditionType;
    }

    public bool GetEffectiveIsOnAlert()
    {
        return this.GetIsAnyAlertConditionMet( this.GetEffectiveAlertConditionType() );
    }

    /// <summary>
    /// Whether one of the conditions holds for this unit now. It sees a player unit, or a damaged
    /// ally, within the difficulty's alert range (raised by the alert-causing range of both) in
    /// line of sight or around a corner (World.IsSecondaryAlertsLineOfSightBetweenPoints).
    /// </summary>
    public bool GetIsAnyAlertConditionMet( AlertConditionType Conditions )
    {
        if ( this.CurrentMapTile == null )
            return false;
        if ( ( Conditions & AlertConditionType.IsAbsolutelyAlwaysAlerted ) != 0
          || ( ( Conditions & AlertConditionType.HasEverBeenAlerted ) != 0 && this.entity.HasEverBeenAlerted )
          || ( ( Conditions & AlertConditionType.ForcedAlertBySentry ) != 0 && this.ForcedAlertBySentry )
          || ( ( Conditions & AlertConditionType.HasTakenDamage ) != 0 && this.HealthLost > 0 )
          || ( ( Conditions & AlertConditionType.OutsideNeverSeenSpace ) != 0 && this.CurrentMapTile.GetMutable( this.isForAI ).FogOfWarStateShared != FogOfWarState.NeverSeen ) )
            return true;
        if ( ( Conditions & ( AlertConditionType.LineOfSightOnPlayerUnit | AlertConditionType.LineOfSightOnFriendThatHasTakenDamage ) ) == 0 )
            return false;
        int Range = World.Instance.Difficulty.EnemyAlertRange + this.GetUnitScopeStatInt( ModuleEffectType.IncreaseAlertCausingRange );
        for ( int i = 0; i < World.Instance.AllGameEntities.Count; i++ )
        {
            GameEntity Other = World.Instance.AllGameEntities[i];
            AIMutableGameEntityData OtherMutable = Other.GetMutable( this.isForAI );
            if ( Other == this.entity || OtherMutable.CurrentMapTile == null || OtherMutable.CalculateCurrentHealth() <= 0 )
                continue;
            int OtherRange;
            if ( ( Conditions & AlertConditionType.LineOfSightOnPlayerUnit ) != 0 && OtherMutable.FactionOwnership == FactionOwnership.PlayerSquad
              && this.FactionOwnership != FactionOwnership.PlayerSquad && !OtherMutable.GetHasInvisibilityOfAnyKind() )
                OtherRange = Range + OtherMutable.GetUnitScopeStatInt( ModuleEffectType.IncreaseAlertCausingRange );
            else if ( ( Conditions & AlertConditionType.LineOfSightOnFriendThatHasTakenDamage ) != 0 && OtherMutable.FactionOwnership == this.FactionOwnership && OtherMutable.HealthLost > 0 )
                OtherRange = Range;
            else
                continue;
            if ( this.CurrentMapTile.GetManhattanTo( OtherMutable.CurrentMapTile ) <= OtherRange
              && ( World.Instance.IsLineOfSightBetweenPoints( this.isForAI, this.CurrentMapTile, OtherMutable.CurrentMapTile, this.entity )
                || World.Instance.IsSecondaryAlertsLineOfSightBetweenPoints( this.isForAI, this.CurrentMapTile, OtherMutable.CurrentMapTile ) ) )
                return true;
        }
        return false;
    }

    /// <summary>
    /// No AI, paralysed, attacks disabled, alone when its type needs an ally beside it, or (not for
    /// the targeting lasers, which show what it could do) idle on this action by its
    /// every-X-actions rule.
    /// </summary>
    public bool GetEffectiveShouldNotAttack( bool IsForTargetingLasers )
    {
        GameEntityTypeData Type = this.entity.TypeData;
        if ( Type.DoesNotHaveAI || this.ParalysisTimeRemaining > 0 || this.GetHasEffectOfType( ModuleEffectType.AttackDisabled )
          || ( Type.RefusesToActIfNotAdjacentToAlly && !this.GetIsNextToAlly() ) )
            return true;
        return !IsForTargetingLasers && Type.DoesNothingEveryXActions > 0 && ( this.NumberOfActionsTaken + 1 ) % Type.DoesNothingEveryXActions == 0;
    }

    /// <summary>A living unit of the same side stands on a neighbouring tile.</summary>
    public bool GetIsNextToAlly()
    {
        for ( int d = 0; d < 4 && this.CurrentMapTile != null; d++ )
        {
            WorldMapTile Tile = this.CurrentMapTile.GetAdjacentTileByIndex( d );
            GameEntity There = Tile == null ? null : Tile.GetMutable( this.isForAI ).EntityOnThisTile;
            if ( There != null && There.GetMutable( this.isForAI ).FactionOwnership == this.FactionOwnership && There.GetMutable( this.isForAI ).CalculateCurrentHealth() > 0 )
                return true;
        }
        return false;
    }

    /// <summary>
    /// A robot in its own stealth, or farther from every exo on the map than its
    /// RobotOnly_InvisibleMoreThanXDistanceFromExo; that effect given by others (mission effects)
    /// counts only for types that permit invisibility by allies.
    /// </summary>
    public bool RobotOnly_GetEffectiveIsInvisible()
    {
        if ( this.entity.TypeData.Category == GameEntityCategory.Exo || this.CurrentMapTile == null )
            return false;
        if ( this.RobotOnly_RobotStealthTimeLeft > 0 )
            return true;
        float Distance = this.entity.TypeData.GetSumOfInherentEffectsOfType( ModuleEffectType.RobotOnly_InvisibleMoreThanXDistanceFromExo );
        for ( int i = 0; i < this.EffectsAppliedForDurationOfMission.Count && this.entity.TypeData.PermitsInvisibilityByAllies; i++ )
        {
            if ( this.EffectsAppliedForDurationOfMission[i].TypeData.Type == ModuleEffectType.RobotOnly_InvisibleMoreThanXDistanceFromExo )
                Distance = Math.Max( Distance, this.EffectsAppliedForDurationOfMission[i].Magnitude );
        }
        if ( Distance <= 0 )
            return false;
        for ( int i = 0; i < World.Instance.AllGameEntities.Count; i++ )
        {
            GameEntity Exo = World.Instance.AllGameEntities[i];
            AIMutableGameEntityData ExoMutable = Exo.GetMutable( this.isForAI );
            if ( Exo.TypeData.Category == GameEntityCategory.Exo && ExoMutable.CurrentMapTile != null && ExoMutable.CalculateCurrentHealth() > 0
              && ExoMutable.CurrentMapTile.GetManhattanTo( this.CurrentMapTile ) <= Distance )
                return false;
        }
        return true;
    }

    /// <summary>An exo in stealth or an invisible robot: other units neither see nor target it.</summary>
    public bool GetHasInvisibilityOfAnyKind()
    {
        return this.CurrentlyInStealth || this.RobotOnly_GetEffectiveIsInvisible();
    }

    /// <summary>
    /// The weapon with the most attack power that has range and ammo left, whether or not it is
    /// disabled now; null if there is none.
    /// </summary>
    public EntitySystem GetBiggestGunICouldFireIfNotDisabled()
    {
        EntitySystem Biggest = null;
        for ( int i = 0; i < this.entity.Systems.Count; i++ )
        {
            EntitySystem System = this.entity.Systems[i];
            if ( System == null )
                continue;
            AIMutableSystemData Data = System.GetMutable( this.isForAI );
            if ( Data.GetEffectiveAttackPower() <= 0 || Data.GetEffectiveAttackRange() <= 0 || Data.CalculateCurrentAmmo() <= 0 )
                continue;
            if ( Biggest == null || Biggest.GetMutable( this.isForAI ).GetEffectiveAttackPower() < Data.GetEffectiveAttackPower() )
                Biggest = System;
        }
        return Biggest;
    }

    /// <summary>
    /// NumberOfShots is the splash multiplier (1 for a full hit); the target's damage reduction is
    /// taken off each hit. An actual shot (not a preview) that this unit misses by its
    /// every-X-shots rule does nothing.
    /// </summary>
    public float CalculateDamageIDoToHim( GameEntity Target, EntitySystem WithSystem, float NumberOfShots, bool IsPreview )
    {
        if ( !IsPreview && this.GetWillMissNextShot( WithSystem ) )
            return 0;
        float Damage = WithSystem.GetMutable( this.isForAI ).GetEffectiveAttackPower() * NumberOfShots
            - Target.GetMutable( this.isForAI ).GetUnitScopeStat( ModuleEffectType.IncreaseDamageReduction, 0 );
        return Damage > 0 ? Damage : 0;
    }

    /// <summary>
    /// With MissesEveryXShots X, every Xth attack the unit makes misses. Every shot of a player unit
    /// misses while a living unit of another side with CausesAllPlayerShotsWithinXDistanceToMiss
    /// is that near it.
    /// </summary>
    public bool GetWillMissNextShot( EntitySystem WithSystem )
    {
        int MissEvery = Mathf.RoundToInt( WithSystem.GetMutable( this.isForAI ).GetSystemScopeStat( ModuleEffectType.MissesEveryXShots, 0 ) );
        if ( MissEvery > 0 && ( this.NumberOfAttacksMade + 1 ) % MissEvery == 0 )
            return true;
        return this.FactionOwnership == FactionOwnership.PlayerSquad && World.Instance.AllGameEntities.Exists( delegate( GameEntity Jammer )
        {
            AIMutableGameEntityData Mutable = Jammer.GetMutable( this.isForAI );
            return Jammer.TypeData.CausesAllPlayerShotsWithinXDistanceToMiss > 0 && Mutable.CurrentMapTile != null && Mutable.CalculateCurrentHealth() > 0
                && Mutable.FactionOwnership != FactionOwnership.PlayerSquad && Mutable.GetManhattanTo( this.entity ) <= Jammer.TypeData.CausesAllPlayerShotsWithinXDistanceToMiss;
        } );
    }

    public int GetAttackPowerOnBiggestGunICouldFireForTooltipsOnly()
    {
        EntitySystem Gun = this.GetBiggestGunICouldFireIfNotDisabled();
        return Gun == null ? 0 : Mathf.RoundToInt( Gun.GetMutable( this.isForAI ).GetEffectiveAttackPower() );
    }

    public int GetRangeOnBiggestGunICouldFireForTooltipsOnly()
    {
        EntitySystem Gun = this.GetBiggestGunICouldFireIfNotDisabled();
        return Gun == null ? 0 : Gun.GetMutable( this.isForAI ).GetEffectiveAttackRange();
    }

    public int GetCurrentAmmoOnBiggestGunICouldFireForTooltipsOnly()
    {
        EntitySystem Gun = this.GetBiggestGunICouldFireIfNotDisabled();
        return Gun == null ? 0 : Gun.GetMutable( this.isForAI ).CalculateCurrentAmmo();
    }

    public int GetMaxAmmoOnBiggestGunICouldFireForTooltipsOnly()
    {
        EntitySystem Gun = this.GetBiggestGunICouldFireIfNotDisabled();
        return Gun == null ? 0 : Gun.GetMutable( this.isForAI ).GetEffectiveMaxAmmo();
    }
}
