using System;

/// <summary>
/// One step of a unit's action (a move, a shot, a hack ...) that every machine plays back the same
/// way. The fields below are what the renderer reads while it plays.
/// </summary>
public class ActionReplay
{
    public ActionReplayType Type;
    public GameEntity ActingEntity;
    public EntitySystem ActingEntitySystem;
    public WorldMapTile TargetTileEffective;
    /// <summary>True when the player ordered it, as opposed to the AI.</summary>
    public bool IsFromDirectOrder = false;
    /// <summary>Playback progress from 0 to 1.</summary>
    public float TimeProgressNonSim = 0;
    public bool HasDoneThePassTheHalfwayPointAction = false;
    /// <summary>Where the unit, or its projectile when ActingEntityPositionIsForProjectile, is drawn during playback.</summary>
    public ZenmevelPoint ActingEntityPosition;
    public bool ActingEntityPositionHasBeenSet = false;
    public bool ActingEntityPositionIsForProjectile = false;
    public float AngleForProjectile = 0;

    public static ActionReplay Create_MoveSingle( GameEntity Entity, WorldMapTile TargetTile, int MessageID )
    {
        throw new NotImplementedException( "[orders]" );
    }

    public static ActionReplay Create_Wait( GameEntity Entity, int MessageID )
    {
        throw new NotImplementedException( "[orders]" );
    }

    public static ActionReplay Create_Hack( GameEntity Entity, WorldMapTile TargetTile, int MessageID )
    {
        throw new NotImplementedException( "[orders]" );
    }

    public static ActionReplay Create_AttackTile_DirectShot( GameEntity Entity, WorldMapTile TargetTile, EntitySystem WithSystem, int MessageID, bool UsingAlternateFireMode )
    {
        throw new NotImplementedException( "[orders]" );
    }

    public static ActionReplay Create_AttackTile_GroundShot( GameEntity Entity, WorldMapTile TargetTile, EntitySystem WithSystem, int MessageID, bool UsingAlternateFireMode )
    {
        throw new NotImplementedException( "[orders]" );
    }

    public static ActionReplay Create_SwitchToExo( GameEntity Entity, int ExoPodID )
    {
        throw new NotImplementedException( "[orders]" );
    }

    /// <summary>TargetTile may be null for abilities without a target.</summary>
    public static ActionReplay Create_ExecuteAbility( GameEntity Entity, WorldMapTile TargetTile, AbilityType Ability, int MessageID )
    {
        throw new NotImplementedException( "[orders]" );
    }

    public static ActionReplay Create_PopupMessage( GameEntity Entity, string Message, string SecondaryMessage, int MessageID )
    {
        throw new NotImplementedException( "[orders]" );
    }

    public bool IsValidToExecute( bool IsForAI = false )
    {
        throw new NotImplementedException( "[orders]" );
    }

    public void Execute( bool IsForAI )
    {
        throw new NotImplementedException( "[orders]" );
    }

    public static void DoUnitDeathSound( GameEntityTypeData TypeData )
    {
        throw new NotImplementedException( "[orders]" );
    }
}
