using System;
using System.Collections.Generic;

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

    public int CalculateMaxHealth()
    {
        throw new NotImplementedException( "[orders]" );
    }

    public int CalculateCurrentHealth()
    {
        return this.CalculateMaxHealth() - this.HealthLost;
    }

    /// <summary>The sum of the effect over the chassis, the unit's systems and its mission effects.</summary>
    public int GetUnitScopeStatInt( ModuleEffectType StatType )
    {
        throw new NotImplementedException( "[orders]" );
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

    public float GetEffectiveSpawnedUnitStrengthBoost()
    {
        throw new NotImplementedException( "[orders]" );
    }

    public int GetEffectiveSpawnedUnitRangeBoost()
    {
        throw new NotImplementedException( "[orders]" );
    }

    public float GetEffectiveSpawnedUnitAmmoBoost()
    {
        throw new NotImplementedException( "[orders]" );
    }

    public AlertConditionType GetEffectiveAlertConditionType()
    {
        throw new NotImplementedException( "[turns]" );
    }

    public bool GetEffectiveIsOnAlert()
    {
        throw new NotImplementedException( "[turns]" );
    }

    public bool GetEffectiveShouldNotAttack( bool IsForTargetingLasers )
    {
        throw new NotImplementedException( "[turns]" );
    }

    public bool RobotOnly_GetEffectiveIsInvisible()
    {
        throw new NotImplementedException( "[turns]" );
    }

    public bool GetHasInvisibilityOfAnyKind()
    {
        throw new NotImplementedException( "[turns]" );
    }

    /// <summary>The weapon with the most attack power that is not disabled, or null.</summary>
    public EntitySystem GetBiggestGunICouldFireIfNotDisabled()
    {
        throw new NotImplementedException( "[orders]" );
    }

    public float CalculateDamageIDoToHim( GameEntity Target, EntitySystem WithSystem, float NumberOfShots, bool IsPreview )
    {
        throw new NotImplementedException( "[orders]" );
    }

    public int GetAttackPowerOnBiggestGunICouldFireForTooltipsOnly()
    {
        throw new NotImplementedException( "[orders]" );
    }

    public int GetRangeOnBiggestGunICouldFireForTooltipsOnly()
    {
        throw new NotImplementedException( "[orders]" );
    }

    public int GetCurrentAmmoOnBiggestGunICouldFireForTooltipsOnly()
    {
        throw new NotImplementedException( "[orders]" );
    }

    public int GetMaxAmmoOnBiggestGunICouldFireForTooltipsOnly()
    {
        throw new NotImplementedException( "[orders]" );
    }
}
