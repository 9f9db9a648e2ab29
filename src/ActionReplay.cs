/*
 * Records one unit action as plain data and carries it out the same way on the official state or
 * on the AI's planning copy, which every GetMutable( IsForAI ) call chooses between. The factories
 * build a replay, and IsValidToExecute checks again that the action is still possible. Execute
 * reseeds the shared static generator from MessageID, then hands off to one handler per type;
 * those handlers change tiles, units and systems, and they do sounds, credits, fog and the roster
 * only on the official state. SerializeTo and DeserializeFrom carry a replay between machines as
 * keys. Every random draw goes through the one static generator, so the number and order of draws
 * after a reseed must stay the same on every machine.
 */
using System;
using System.Collections.Generic;
using AssemblyCSharp.Assets.Code.AI_Scripting;
using CustomLogic;
using UnityEngine;

/// <summary>
/// One step of a unit's action (a move, a shot, a hack ...) that every machine plays back the same
/// way: Execute changes the state, the other fields are what the renderer reads while it plays.
/// Whatever an action leaves to chance is drawn from MessageID, so every machine draws the same.
/// </summary>
public class ActionReplay
{
    /// <summary>
    /// One generator is shared by every replay. Execute and FireOnDeath reseed it before any draw,
    /// so the seed given here is never what a draw in this class starts from.
    /// </summary>
    private static readonly MersenneTwister random = new MersenneTwister( 0 );

    /// <summary>
    /// Chooses which checks IsValidToExecute applies and which handler Execute runs.
    /// </summary>
    public ActionReplayType Type;
    public GameEntity ActingEntity;
    /// <summary>
    /// The weapon for both attack types. When it is null, an attack replay is never valid.
    /// </summary>
    public EntitySystem ActingEntitySystem;
    /// <summary>
    /// Null for Wait, SwitchToExo and popups. For attacks it is the aimed tile, which GetShotTarget
    /// may replace with a stray one.
    /// </summary>
    public WorldMapTile TargetTileEffective;
    /// <summary>True when the player ordered it, as opposed to the AI.</summary>
    public bool IsFromDirectOrder = false;
    /// <summary>
    /// Seeds the generator in Execute. SwitchToExo always uses 0, and FireOnDeath uses the dead
    /// unit's key.
    /// </summary>
    public int MessageID;
    public bool UsingAlternateFireMode = false;
    /// <summary>SwitchToExo: the pod whose unit comes onto the map.</summary>
    public int ExoPodID = -1;
    /// <summary>ExecuteAbility: which one.</summary>
    public AbilityType AbilityType = AbilityType.None;
    /// <summary>
    /// Shown as floating text over the unit when a popup runs on the official state.
    /// </summary>
    public string Message = "";
    /// <summary>
    /// When left empty, no GUI line is added for the popup.
    /// </summary>
    public string SecondaryMessage = "";
    /// <summary>The keys a placed turret or a spawned robot and its systems get, taken by the host when the replay is made.</summary>
    public int NewEntityID = -1;
    /// <summary>
    /// One key per system slot of the spawned type, filled by ReserveKeysFor and serialized in
    /// order.
    /// </summary>
    public readonly List<int> NewSystemIDs = new List<int>();
    /// <summary>Playback progress from 0 to 1.</summary>
    public float TimeProgressNonSim = 0;
    public bool HasDoneThePassTheHalfwayPointAction = false;
    /// <summary>Where the unit, or its projectile when ActingEntityPositionIsForProjectile, is drawn during playback.</summary>
    public ZenmevelPoint ActingEntityPosition;
    public bool ActingEntityPositionHasBeenSet = false;
    public bool ActingEntityPositionIsForProjectile = false;
    public float AngleForProjectile = 0;

    /// <summary>
    /// Shared by all factories; every field it does not set keeps its declared default.
    /// </summary>
    private static ActionReplay Create( ActionReplayType Type, GameEntity Entity, WorldMapTile TargetTile, int MessageID )
    {
        ActionReplay Replay = new ActionReplay();
        Replay.Type = Type;
        Replay.ActingEntity = Entity;
        Replay.TargetTileEffective = TargetTile;
        Replay.MessageID = MessageID;
        return Replay;
    }

    public static ActionReplay Create_MoveSingle( GameEntity Entity, WorldMapTile TargetTile, int MessageID )
    {
        return Create( ActionReplayType.MoveSingle, Entity, TargetTile, MessageID );
    }

    public static ActionReplay Create_Wait( GameEntity Entity, int MessageID )
    {
        return Create( ActionReplayType.Wait, Entity, null, MessageID );
    }

    /// <summary>Opens a door that must be hacked, or triggers a potion terminal.</summary>
    public static ActionReplay Create_Hack( GameEntity Entity, WorldMapTile TargetTile, int MessageID )
    {
        return Create( ActionReplayType.Hack, Entity, TargetTile, MessageID );
    }

    public static ActionReplay Create_AttackTile_DirectShot( GameEntity Entity, WorldMapTile TargetTile, EntitySystem WithSystem, int MessageID, bool UsingAlternateFireMode )
    {
        ActionReplay Replay = Create( ActionReplayType.AttackTile_DirectShot, Entity, TargetTile, MessageID );
        Replay.ActingEntitySystem = WithSystem;
        Replay.UsingAlternateFireMode = UsingAlternateFireMode;
        return Replay;
    }

    public static ActionReplay Create_AttackTile_GroundShot( GameEntity Entity, WorldMapTile TargetTile, EntitySystem WithSystem, int MessageID, bool UsingAlternateFireMode )
    {
        // Built as a direct shot and then retyped. Type is the only difference, and
        // IsValidToExecute turns it into the ground-shot flag it passes to
        // GetCanEntityShootAtTileNow.
        ActionReplay Replay = Create_AttackTile_DirectShot( Entity, TargetTile, WithSystem, MessageID, UsingAlternateFireMode );
        Replay.Type = ActionReplayType.AttackTile_GroundShot;
        return Replay;
    }

    /// <summary>Entity leaves the map and the pod's unit takes its tile.</summary>
    public static ActionReplay Create_SwitchToExo( GameEntity Entity, int ExoPodID )
    {
        // MessageID is always 0, so the draw AddEntityToTile makes while switching starts from
        // seed 0.
        ActionReplay Replay = Create( ActionReplayType.SwitchToExo, Entity, null, 0 );
        Replay.ExoPodID = ExoPodID;
        return Replay;
    }

    /// <summary>TargetTile may be null for abilities without a target.</summary>
    public static ActionReplay Create_ExecuteAbility( GameEntity Entity, WorldMapTile TargetTile, AbilityType Ability, int MessageID )
    {
        ActionReplay Replay = Create( ActionReplayType.ExecuteAbility, Entity, TargetTile, MessageID );
        Replay.AbilityType = Ability;
        // Keys are taken at creation on the host and travel with the replay, so each machine
        // builds the turret under the same keys.
        if ( Ability == AbilityType.DeploySentryTurret )
            Replay.ReserveKeysFor( GameEntityType.PlayerTurret );
        return Replay;
    }

    /// <summary>Takes the keys GameEntity.CreateNewWithExistingID gives a unit of the type and its systems.</summary>
    public void ReserveKeysFor( GameEntityType Type )
    {
        // Each call advances World's key counters. NewSystemIDs is appended to and never cleared
        // here, so a second call adds a second set of keys.
        this.NewEntityID = World.Instance.GetNextGameEntityPrimaryKeyID();
        // Takes one system key per slot of the type; a type with three slots gets three keys.
        for ( int i = 0; i < GameEntityTypeData.Lookup[(int)Type].SystemSlots.Count; i++ )
            this.NewSystemIDs.Add( World.Instance.GetNextEntitySystemPrimaryKeyID() );
    }

    public static ActionReplay Create_PopupMessage( GameEntity Entity, string Message, string SecondaryMessage, int MessageID )
    {
        ActionReplay Replay = Create( ActionReplayType.PopupMessage, Entity, null, MessageID );
        Replay.Message = Message;
        Replay.SecondaryMessage = SecondaryMessage;
        return Replay;
    }

    /// <summary>Whether the action is still possible in the given copy of the state.</summary>
    public bool IsValidToExecute( bool IsForAI = false )
    {
        // With no actor nothing is valid, and Execute depends on this before it calls GetMutable.
        if ( this.ActingEntity == null )
            return false;
        AIMutableGameEntityData Actor = this.ActingEntity.GetMutable( IsForAI );
        WorldMapTile From = Actor.CurrentMapTile;
        switch ( this.Type )
        {
            // A popup is valid even when the actor is dead or off the map.
            case ActionReplayType.PopupMessage:
                return true;
            case ActionReplayType.SwitchToExo:
                ExoPod Pod = World.Instance.FindExoPodByID( this.ExoPodID );
                // SwitchToExo is decided before the health and paralysis checks. It needs an
                // on-map Exo and a pod that holds a unit not currently on the map.
                return From != null && this.ActingEntity.TypeData.Category == GameEntityCategory.Exo && Pod != null && Pod.CurrentMissionIncarnationNotOnTheMap != null;
        }
        // Units that are off the map or at zero health cannot take any of the remaining actions.
        if ( From == null || Actor.CalculateCurrentHealth() <= 0 )
            return false;
        // Waiting is allowed even while paralysed.
        if ( this.Type == ActionReplayType.Wait )
            return true;
        // Paralysis blocks moves, hacks, attacks and abilities.
        if ( Actor.ParalysisTimeRemaining > 0 )
            return false;
        switch ( this.Type )
        {
            case ActionReplayType.MoveSingle:
                if ( this.TargetTileEffective == null || Actor.GetHasEffectOfType( ModuleEffectType.MovementDisabled ) )
                    return false;
                // FourDirection.Length means the unit is not locked. Once it is locked, only a
                // step toward the neighbour in that direction passes.
                if ( Actor.CanOnlyMoveInXDirection != FourDirection.Length && From.GetDirectionByNeighbor( this.TargetTileEffective ) != Actor.CanOnlyMoveInXDirection )
                    return false;
                return this.TargetTileEffective.GetCanBeEnteredBy( this.ActingEntity, IsForAI, true, true ) && this.TargetTileEffective.GetCanEntityMoveHereInOneTurn( this.ActingEntity, IsForAI );
            case ActionReplayType.Hack:
                return this.GetCanHack( Actor, IsForAI );
            case ActionReplayType.AttackTile_DirectShot:
            case ActionReplayType.AttackTile_GroundShot:
                if ( this.ActingEntitySystem == null )
                    return false;
                // The weapon needs ammo, must not be cooling down (IsDisabled 0), and needs a
                // positive effective range before the line-of-fire check runs.
                AIMutableSystemData System = this.ActingEntitySystem.GetMutable( IsForAI );
                return System.CalculateCurrentAmmo() > 0 && System.IsDisabled == 0 && System.GetEffectiveAttackRange() > 0
                    && World.Instance.GetCanEntityShootAtTileNow( this.ActingEntity, this.ActingEntitySystem, this.TargetTileEffective, IsForAI, this.Type == ActionReplayType.AttackTile_GroundShot, false, false );
            case ActionReplayType.ExecuteAbility:
                return this.GetCanExecuteAbility( Actor, IsForAI );
        }
        // Any type that reaches this point without a case is invalid.
        return false;
    }

    /// <summary>
    /// Allows Manhattan distance 0 or 1, so the actor's own tile counts too. The tile must be a
    /// door that must be hacked or a hackable computer. The cost must fit the remaining capacity: a
    /// cost of 3 with 2 remaining fails.
    /// </summary>
    private bool GetCanHack( AIMutableGameEntityData Actor, bool IsForAI )
    {
        WorldMapTile Tile = this.TargetTileEffective;
        if ( Tile == null || Actor.CurrentMapTile.GetManhattanTo( Tile ) > 1 )
            return false;
        WorldMapTileTypeData Data = Tile.GetMutable( IsForAI ).TypeData;
        return ( ( Data.IsDoor && Data.MustBeHacked ) || Data.IsHackableComputer ) && Tile.GetHackingCost( IsForAI ) <= Actor.GetEffectiveHackingRemainingCapacity();
    }

    private bool GetCanExecuteAbility( AIMutableGameEntityData Actor, bool IsForAI )
    {
        WorldMapTile Tile = this.TargetTileEffective;
        AIMutableMapTileData TileData = Tile == null ? null : Tile.GetMutable( IsForAI );
        // Exactly one step away, open terrain and empty. Both turret and mine placement require
        // this.
        bool IsFreeTileInFront = Tile != null && Actor.CurrentMapTile.GetManhattanTo( Tile ) == 1 && TileData.TypeData.IsOpenTerrain && TileData.EntityOnThisTile == null;
        switch ( this.AbilityType )
        {
            case AbilityType.Whistle:
                // Whistling has no precondition beyond being alive, on the map and not paralysed.
                return true;
            case AbilityType.ToggleStealth:
                // Leaving stealth is always allowed; entering it needs remaining stealth capacity.
                return Actor.CurrentlyInStealth || Actor.GetEffectiveCanDoAnotherStealthAction();
            case AbilityType.DoHacking:
                return this.GetCanHack( Actor, IsForAI );
            case AbilityType.Virus:
                GameEntity Robot = TileData == null ? null : TileData.EntityOnThisTile;
                // The target must be a robot on an adjacent tile, on another side, with a virus
                // cost that fits the remaining virus capacity.
                return Robot != null && Actor.CurrentMapTile.GetManhattanTo( Tile ) == 1 && Robot.TypeData.IsRobot
                    && Robot.GetMutable( IsForAI ).FactionOwnership != Actor.FactionOwnership && Robot.TypeData.CalculateVirusCost() <= Actor.GetEffectiveVirusRemainingCapacity();
            case AbilityType.SelfDestruct:
                // Needs a self-destruction level of at least 1; ExecuteSelfDestruct multiplies the
                // blast by that level.
                return Actor.GetUnitScopeStatInt( ModuleEffectType.IncreaseSelfDestructionLevel ) > 0;
            case AbilityType.DeploySentryTurret:
                return IsFreeTileInFront && Actor.GetEffectiveSentryTurretRemainingCapacity() > 0;
            case AbilityType.DeployMine:
                // A mine cannot go on a tile that already damages whoever stands on it.
                return IsFreeTileInFront && TileData.TypeData.DamagesEntityByAmountWhenAnyUnitStandsOnIt <= 0 && Actor.GetEffectiveMineRemainingCapacity() > 0;
        }
        return false;
    }

    /// <summary>
    /// Carries the action out on the given copy of the state; nothing happens if it is no longer
    /// valid there. Every action but a popup counts in the unit's NumberOfActionsTaken. On the
    /// official copy a unit killed here is handed to RemoveGameEntityFromAI (queued by the host).
    /// </summary>
    public void Execute( bool IsForAI )
    {
        // An action that is no longer valid changes nothing. No draw is made and
        // NumberOfActionsTaken stays as it was.
        if ( !this.IsValidToExecute( IsForAI ) )
            return;
        // Reseeding here makes every draw of this action, including those in AddEntityToTile and
        // entity creation, repeat exactly on each machine and on each rerun.
        random.ReinitializeWithSeed( this.MessageID );
        AIMutableGameEntityData Actor = this.ActingEntity.GetMutable( IsForAI );
        // Turning to face the target is visual, so it happens only on the official state.
        if ( !IsForAI && this.TargetTileEffective != null )
            this.ActingEntity.RotateToFaceTile( this.TargetTileEffective, false );
        switch ( this.Type )
        {
            case ActionReplayType.MoveSingle:
                this.ExecuteMove( Actor, IsForAI );
                break;
            case ActionReplayType.Hack:
                this.ExecuteHack( Actor, IsForAI );
                break;
            case ActionReplayType.AttackTile_DirectShot:
            case ActionReplayType.AttackTile_GroundShot:
                this.ExecuteAttack( Actor, IsForAI );
                break;
            case ActionReplayType.SwitchToExo:
                this.ExecuteSwitch( Actor, IsForAI );
                break;
            case ActionReplayType.ExecuteAbility:
                this.ExecuteAbility( Actor, IsForAI );
                break;
            case ActionReplayType.PopupMessage:
                // Popups only show text; on the AI copy they do nothing.
                if ( !IsForAI )
                {
                    this.ActingEntity.AddFloatingText( this.Message, ColorMath.White );
                    if ( this.SecondaryMessage != "" )
                        ZenmevelGUIManager.Instance.AddLocalMessage( this.SecondaryMessage, ColorMath.White );
                }
                // Returning early keeps popups out of NumberOfActionsTaken.
                return;
        }
        // Counts every executed action but popups, Wait and SwitchToExo included. For a switch
        // this is the outgoing unit's counter.
        Actor.NumberOfActionsTaken++;
    }

    private void ExecuteMove( AIMutableGameEntityData Actor, bool IsForAI )
    {
        // From is read before the unit moves, because the direction lock and the trail below are
        // based on the former tile.
        WorldMapTile From = Actor.CurrentMapTile;
        AIMutableMapTileData Data = this.TargetTileEffective.GetMutable( IsForAI );
        if ( this.ActingEntity.TypeData.GetsLockedIntoDirectionOfMovement )
            Actor.CanOnlyMoveInXDirection = From.GetDirectionByNeighbor( this.TargetTileEffective );
        // Receives the shared generator, so any draw it makes belongs to this action's seeded
        // sequence.
        Data.AddEntityToTile( this.ActingEntity, random );
        if ( this.ActingEntity.TypeData.SwitchesFormerTilesToThis != WorldMapTileType.None )
            From.GetMutable( IsForAI ).TypeData = WorldMapTileTypeData.Lookup[(int)this.ActingEntity.TypeData.SwitchesFormerTilesToThis];
        // A mine goes off under a unit whose trap avoidance is below the tile level, unless its
        // own side placed it.
        if ( Data.TypeData.ShouldDisappearAfterDoingDamage && ( Data.FactionOwnership == FactionOwnership.None || Data.FactionOwnership != Actor.FactionOwnership )
            && Actor.GetUnitScopeStatInt( ModuleEffectType.IncreaseTrapAvoidanceLevel ) < WorldMapTile.GetTileLevel() )
        {
            // The mine's own side counts as the killer, so a mine placed by the player squad that
            // kills a robot pays its credits through DealDamage.
            this.DealDamage( this.ActingEntity, Data.GetEffectiveAttackPower(), Data.FactionOwnership, GameEntityType.None, IsForAI );
            // The mine is used up and the tile becomes plain floor.
            Data.TypeData = WorldMapTileTypeData.Lookup[(int)WorldMapTileType.Floor];
        }
        if ( !IsForAI && this.ActingEntity.TypeData.Category == GameEntityCategory.Exo )
            World.Instance.UpdateFogOfWar();
        // The move voice plays only when the destination is in current shared vision.
        if ( !IsForAI && this.ActingEntity.TypeData.VoicePlayedOnMove != null && Data.FogOfWarStateShared == FogOfWarState.CurrentVision )
            Game.Instance.QueueRandomSoundBlocking( 0, 0.75f, SoundType.VoiceLoud, 1f, this.ActingEntity.TypeData.VoicePlayedOnMove );
    }

    private void ExecuteHack( AIMutableGameEntityData Actor, bool IsForAI )
    {
        AIMutableMapTileData Data = this.TargetTileEffective.GetMutable( IsForAI );
        // The cost is charged before the tile changes type, so it is the price of the tile as it
        // was hacked.
        Actor.SpentHackingPoints += this.TargetTileEffective.GetHackingCost( IsForAI );
        if ( Data.TypeData.IsDoor )
        {
            // A hacked door becomes an ordinary Door, and the potion branch below is skipped.
            Data.TypeData = WorldMapTileTypeData.Lookup[(int)WorldMapTileType.Door];
            return;
        }
        int Index = Data.TypeData.OnHackingCausesPotionConsequenceIndex;
        // Potion terminals act only on the official state; on the AI copy a hack just spends
        // points.
        if ( IsForAI || Index < 0 )
            return;
        // An index past the end of PotionIndexesKnown is not marked known, but its consequence
        // still runs.
        if ( Index < World.Instance.PotionIndexesKnown.Length )
            World.Instance.PotionIndexesKnown[Index] = true;
        PotionConsequenceType Consequence = World.Instance.GetPotionConsequenceForIndex( Index );
        if ( Consequence == PotionConsequenceType.None )
            return;
        // The message key is built from the consequence's enum name.
        ZenmevelGUIManager.Instance.AddLocalMessage( Language.Current.GetValue( "TriggeredPotionEffect_" + Consequence ), ColorMath.White );
        this.TriggerPotionConsequence( Consequence, Actor );
    }

    private void ExecuteAttack( AIMutableGameEntityData Actor, bool IsForAI )
    {
        AIMutableSystemData System = this.ActingEntitySystem.GetMutable( IsForAI );
        EntitySystemTypeData SystemType = this.ActingEntitySystem.TypeData;
        // Usually the aimed tile; every Nth shot may stray (see GetShotTarget).
        WorldMapTile Target = this.GetShotTarget( Actor, IsForAI );
        // A miss skips all damage, but the attack count, ammo, cooldown and stealth handling below
        // still apply.
        if ( Actor.GetWillMissNextShot( this.ActingEntitySystem ) )
        {
            if ( !IsForAI )
                Target.AddFloatingText( Language.Current.GetValue( "ShotMissed" ), ColorMath.White );
        }
        else
        {
            if ( !IsForAI && Target.MutableOfficial.FogOfWarStateShared == FogOfWarState.CurrentVision )
                Game.Instance.PlayRandomSound( SoundType.GeneralSound, SystemType.SoundEffectsToPlayOnAttackHit );
            // Maps tile keys to damage fractions. When it is empty the weapon has no splash, and
            // the target alone takes the full fraction 1.
            ZenmevelSparseLookup<int, float> Tiles = this.ActingEntitySystem.GetTilesAffectedByAOE( IsForAI, Target, this.UsingAlternateFireMode );
            if ( Tiles.GetPairCount() == 0 )
                Tiles[Target.MapTilePrimaryKeyID] = 1f;
            // Tiles that share a ParentTile form one structure. Recording the piece hit means a
            // blast over several of its tiles damages it only once, at the fraction of the first
            // tile reached.
            List<WorldMapTile> PiecesHit = new List<WorldMapTile>();
            for ( int i = 0; i < Tiles.GetPairCount(); i++ )
            {
                ZenmevelSparseLookupPair<int, float> Pair = Tiles.GetPairByIndex( i );
                WorldMapTile Tile = World.Instance.FindMapTileByPrimaryKeyID( Pair.Key );
                AIMutableMapTileData Data = Tile.GetMutable( IsForAI );
                GameEntity Victim = Data.EntityOnThisTile;
                // Splash spares the shooter's side unless the weapon hits friends too.
                if ( Victim != null && Victim.GetMutable( IsForAI ).CalculateCurrentHealth() > 0 && ( SystemType.AreaOfEffect_CanDamageFriends || Victim.GetMutable( IsForAI ).FactionOwnership != Actor.FactionOwnership )
                    && !( Tile != Target && Victim.TypeData.IsImmuneToSplashDamage ) )
                    this.HitEntity( Victim, Actor.CalculateDamageIDoToHim( Victim, this.ActingEntitySystem, Pair.Value, false ), Actor, IsForAI );
                WorldMapTile Piece = Data.ParentTile ?? Tile;
                if ( Data.TypeData.MaxHealth > 0 && !PiecesHit.Contains( Piece ) && ( SystemType.AreaOfEffect_CanDamageFriends || Data.FactionOwnership != Actor.FactionOwnership ) )
                {
                    PiecesHit.Add( Piece );
                    // Structure damage is attack power times the fraction, rounded; power 40 at
                    // fraction 0.5 removes 20 health.
                    Piece.GetMutable( IsForAI ).HealthLost += Mathf.RoundToInt( System.GetEffectiveAttackPower() * Pair.Value );
                }
            }
        }
        // Increased after the shot, so GetShotTarget's NumberOfAttacksMade + 1 refers to the shot
        // being fired.
        Actor.NumberOfAttacksMade++;
        // Even-ammo weapons check ammo before spending. With 4 left the shot is free; with 3 left
        // one round is spent.
        if ( !SystemType.ShootsForFree && !( SystemType.ShootsForFreeOnEvenNumberedAmmo && System.CalculateCurrentAmmo() % 2 == 0 ) )
            System.AmmoSpent++;
        // The cooldown adds turns to IsDisabled, and while it is above zero IsValidToExecute
        // rejects the weapon.
        System.IsDisabled += SystemType.Cooldown;
        // Attacking ends stealth unless the unit type is exempt, and BrokeStealthLastTurn records
        // that it did.
        if ( Actor.CurrentlyInStealth && !this.ActingEntity.TypeData.DoesNotBreakStealthDueToActions )
        {
            Actor.CurrentlyInStealth = false;
            Actor.BrokeStealthLastTurn = true;
        }
        // Robots that hide when a player unit attacks near them stay hidden for at least that many turns.
        for ( int i = 0; i < World.Instance.AllGameEntities.Count && Actor.FactionOwnership == FactionOwnership.PlayerSquad; i++ )
        {
            GameEntity Robot = World.Instance.AllGameEntities[i];
            AIMutableGameEntityData Mutable = Robot.GetMutable( IsForAI );
            if ( Robot.TypeData.GainRobotStealthWhenNearbyPlayerAttack_Range > 0 && Mutable.CurrentMapTile != null && Mutable.CalculateCurrentHealth() > 0
              && Mutable.FactionOwnership != FactionOwnership.PlayerSquad && Mutable.GetManhattanTo( this.ActingEntity ) <= Robot.TypeData.GainRobotStealthWhenNearbyPlayerAttack_Range )
                Mutable.RobotOnly_RobotStealthTimeLeft = Math.Max( Mutable.RobotOnly_RobotStealthTimeLeft, Robot.TypeData.GainRobotStealthWhenNearbyPlayerAttack_Amount );
        }
    }

    /// <summary>
    /// A system that TriggersOnDeath fires at its dead owner's own tile, a shot with its splash
    /// (official state; chance drawn from the owner's key).
    /// </summary>
    public static void FireOnDeath( GameEntity Dead, EntitySystem System )
    {
        // Runs the attack directly without IsValidToExecute, so a dead owner can still fire. Ammo,
        // cooldown and attack count are still applied to the system and its owner.
        ActionReplay Replay = Create_AttackTile_GroundShot( Dead, Dead.GetMutable( false ).CurrentMapTile, System, Dead.PrimaryKeyID, false );
        // Seeded with the dead unit's key, so each machine draws the same stray direction and
        // system damage.
        random.ReinitializeWithSeed( Replay.MessageID );
        Replay.ExecuteAttack( Dead.GetMutable( false ), false );
    }

    /// <summary>
    /// Every ShootsRandomOtherDirectionEveryXShots-th shot of the type flies off at the same distance
    /// in one of the three other directions (the aim turned a quarter, a half or three quarters
    /// round the shooter), one whose blast spares the real target when the type prefers that; the
    /// real target when no such tile is on the map.
    /// </summary>
    private WorldMapTile GetShotTarget( AIMutableGameEntityData Actor, bool IsForAI )
    {
        GameEntityTypeData Type = this.ActingEntity.TypeData;
        WorldMapTile From = Actor.CurrentMapTile, To = this.TargetTileEffective;
        // With X = 3, shots with NumberOfAttacksMade 2, 5, 8 (the 3rd, 6th, 9th) stray; X of 0 or
        // less never strays.
        if ( Type.ShootsRandomOtherDirectionEveryXShots <= 0 || ( Actor.NumberOfAttacksMade + 1 ) % Type.ShootsRandomOtherDirectionEveryXShots != 0 )
            return To;
        List<WorldMapTile> Astray = new List<WorldMapTile>(), Sparing = new List<WorldMapTile>();
        // The offset from shooter to target, which is turned a quarter round on each pass.
        int X = To.WorldMapCoordinateCol - From.WorldMapCoordinateCol, Y = To.WorldMapCoordinateRow - From.WorldMapCoordinateRow;
        for ( int Turn = 1; Turn < 4; Turn++ )
        {
            int Turned = X;
            // (X, Y) becomes (-Y, X): an offset of (2, 0) gives (0, 2), then (-2, 0), then (0,
            // -2), keeping the same distance.
            X = -Y;
            Y = Turned;
            WorldMapTile Tile = World.Instance.FindMapTileAtWorldMapLocationInWorldMapCoordinates( From.WorldMapCoordinateCol + X, From.WorldMapCoordinateRow + Y );
            // Turned aims that land off the map or on out-of-bounds tiles are left out.
            if ( Tile == null || Tile.GetMutable( IsForAI ).TypeData.SpecialFunction == WorldMapTileSpecialFunction.OutOfBounds )
                continue;
            Astray.Add( Tile );
            // A direction spares the real target when its blast gives the real target's key a
            // fraction of zero or less.
            if ( this.ActingEntitySystem.GetTilesAffectedByAOE( IsForAI, Tile, this.UsingAlternateFireMode )[To.MapTilePrimaryKeyID] <= 0 )
                Sparing.Add( Tile );
        }
        if ( Type.WhenShootingRandomOtherDirectionPreferNotHittingActualTarget && Sparing.Count > 0 )
            Astray = Sparing;
        // Draws once only when there is a choice. With no candidates no draw is made, which shifts
        // any draw that follows.
        return Astray.Count == 0 ? To : Astray[random.Next( 0, Astray.Count )];
    }

    /// <summary>The damage, then the effects the weapon, the shooter and the victim attach to a hit.</summary>
    private void HitEntity( GameEntity Victim, float Damage, AIMutableGameEntityData Actor, bool IsForAI )
    {
        AIMutableGameEntityData VictimData = Victim.GetMutable( IsForAI );
        // May redirect or split the damage among allies before effects apply to the original
        // victim.
        this.DealHitDamage( Victim, Damage, Actor.FactionOwnership, IsForAI );
        if ( !IsForAI )
            World.Instance.Credits += Mathf.RoundToInt( this.ActingEntity.TypeData.OnIHitSomethingElse_GrantXPercentOfCreditValue * this.ActingEntity.TypeData.CalculateCreditsToGrant() );
        // Debuff immunity blocks only what the weapon and shooter put on the victim. The shooter's
        // self effects and the victim's own on-hit effects always apply.
        if ( !Victim.TypeData.IsImmuneToWeaponCausedDebuffs )
        {
            AddEffects( Victim, VictimData, this.ActingEntitySystem.TypeData.OnHit_ApplyToTarget );
            AddEffects( Victim, VictimData, this.ActingEntity.TypeData.OnIHitSomethingElse_ApplyToTarget );
        }
        AddEffects( this.ActingEntity, Actor, this.ActingEntity.TypeData.OnIHitSomethingElse_ApplyToSelf );
        AddEffects( Victim, VictimData, Victim.TypeData.OnHitTaken_ApplyToSelf );
        // Math.Max keeps a longer paralysis already running.
        VictimData.ParalysisTimeRemaining = Math.Max( VictimData.ParalysisTimeRemaining, Victim.TypeData.OnHitTaken_ParalyzeSelfForTime );
        for ( int i = 0; i < Victim.Systems.Count; i++ )
        {
            // When the shooter's type has the flag, every victim system with ammo left loses one
            // round.
            if ( Victim.Systems[i] != null && this.ActingEntity.TypeData.OnIHitSomething_ReduceTargetAmmo && Victim.Systems[i].GetMutable( IsForAI ).CalculateCurrentAmmo() > 0 )
                Victim.Systems[i].GetMutable( IsForAI ).AmmoSpent++;
        }
        // A damaging hit may disable one of the victim's systems for the shooter's cooldown (at
        // least a turn).
        if ( random.Next( 0, 100 ) < this.ActingEntitySystem.TypeData.PercentChanceOfSystemDamageOnHit )
            DisableRandomSystem( Victim, IsForAI, Math.Max( 1, this.ActingEntitySystem.TypeData.Cooldown ), false );
    }

    /// <summary>
    /// A living ally whose RedirectsDamageFromAlliesToSelf_Range reaches the victim takes the whole
    /// hit instead; a victim that redirects damage to its allies keeps its share, and its living
    /// allies in range split the rest.
    /// </summary>
    private void DealHitDamage( GameEntity Victim, float Damage, FactionOwnership KillerFaction, bool IsForAI )
    {
        // Searches allies at any distance and keeps the first one whose own redirect range covers
        // the victim, so the order of GetAllies decides which ally takes the hit.
        GameEntity Shield = RobotTurnPlanner.GetAllies( Victim, IsForAI, int.MaxValue ).Find( delegate( GameEntity Ally )
        {
            return Ally.GetMutable( IsForAI ).GetManhattanTo( Victim ) <= Ally.TypeData.RedirectsDamageFromAlliesToSelf_Range;
        } );
        if ( Shield != null )
            Victim = Shield;
        GameEntityTypeData Type = Victim.TypeData;
        List<GameEntity> Sharing = Type.RedirectsAllDamageToAllies_Range > 0 ? RobotTurnPlanner.GetAllies( Victim, IsForAI, Type.RedirectsAllDamageToAllies_Range ) : new List<GameEntity>();
        // With damage 100, PercentToTake 0.4 and three allies, 60 is passed on, each ally takes 20
        // and the victim takes 40. With no allies, nothing is passed.
        float Passed = Sharing.Count == 0 ? 0 : Damage * ( 1f - Type.RedirectsAllDamageToAllies_PercentToTake );
        for ( int i = 0; i < Sharing.Count; i++ )
            this.DealDamage( Sharing[i], Passed / Sharing.Count, KillerFaction, this.ActingEntity.TypeData.Type, IsForAI );
        this.DealDamage( Victim, Damage - Passed, KillerFaction, this.ActingEntity.TypeData.Type, IsForAI );
    }

    private static void AddEffects( GameEntity Entity, AIMutableGameEntityData Data, List<ModuleEffect> Effects )
    {
        for ( int i = 0; i < Effects.Count; i++ )
        {
            if ( Entity.TypeData.ImmuneToTheseEffects.Contains( Effects[i].TypeData.Type ) )
                continue;
            // Each effect is created again from the template's type, category, magnitude and
            // duration before it is added to the unit's mission effects, which MissionEffectsAdded
            // counts.
            Data.EffectsAppliedForDurationOfMission.Add( ModuleEffect.Create( Effects[i].TypeData.Type, Effects[i].SystemCategory, Effects[i].Magnitude, Effects[i].DurationInTurns ) );
            Data.MissionEffectsAdded++;
        }
    }

    /// <summary>
    /// A positive Turns adds cooldown turns; Turns of 0 or less empties the chosen system's ammo
    /// instead. WeaponsOnly limits the choice to weapon systems.
    /// </summary>
    private static void DisableRandomSystem( GameEntity Entity, bool IsForAI, int Turns, bool WeaponsOnly )
    {
        List<EntitySystem> Candidates = new List<EntitySystem>();
        for ( int i = 0; i < Entity.Systems.Count; i++ )
        {
            EntitySystem System = Entity.Systems[i];
            if ( System != null && !System.TypeData.IsImmuneToSystemDamage && ( !WeaponsOnly || System.TypeData.Category == EntitySystemCategory.Weapon ) )
                Candidates.Add( System );
        }
        // With no eligible system, no draw is made.
        if ( Candidates.Count == 0 )
            return;
        EntitySystem Chosen = Candidates[random.Next( 0, Candidates.Count )];
        if ( Turns > 0 )
            Chosen.GetMutable( IsForAI ).IsDisabled += Turns;
        else
            Chosen.GetMutable( IsForAI ).AmmoSpent = Chosen.GetMutable( IsForAI ).GetEffectiveMaxAmmo();
    }

    /// <summary>
    /// A unit brought to 0 health pays its credits when the players killed it, and the host
    /// queues RemoveGameEntityFromAI with the killer's side and type.
    /// </summary>
    public void DealDamage( GameEntity Victim, float Damage, FactionOwnership KillerFaction, GameEntityType KillerType, bool IsForAI )
    {
        AIMutableGameEntityData Data = Victim.GetMutable( IsForAI );
        // Non-positive damage and units already dead are ignored, so a unit cannot be killed or
        // paid for twice.
        if ( Damage <= 0 || Data.CalculateCurrentHealth() <= 0 )
            return;
        // Rounded to whole health, so 0.4 damage passes the check above but removes nothing.
        int Amount = Mathf.RoundToInt( Damage );
        Data.HealthLost += Amount;
        // The same amount is added to the regen-eligible total; HealHexo-style potions reset both
        // together.
        Data.DamageTakenThatIsEligibleForRegen += Amount;
        // On the AI copy only health changes; credits and removal happen only on the official
        // state.
        if ( IsForAI || Data.CalculateCurrentHealth() > 0 )
            return;
        if ( KillerFaction == FactionOwnership.PlayerSquad )
            World.Instance.Credits += Victim.TypeData.CalculateCreditsToGrant();
        // A multiplayer client still pays credits but leaves queuing the removal to the host.
        if ( Game.Instance.ProcessMode == ProcessMode.MultiplayerClient )
            return;
        QueuedAbilityUse Use = QueuedAbilityUse.Create( AbilityType.RemoveGameEntityFromAI );
        Use.IntMagnitude = Victim.PrimaryKeyID;
        // The killer's side and type travel in the origin point for the queued removal.
        Use.OriginPoint.X = (int)KillerFaction;
        Use.OriginPoint.Y = (int)KillerType;
        Use.TargetPoint.X = 1;
        Game.Instance.QueueAbilityUse( Use );
    }

    private void ExecuteSwitch( AIMutableGameEntityData Actor, bool IsForAI )
    {
        ExoPod Pod = World.Instance.FindExoPodByID( this.ExoPodID );
        GameEntity Incoming = Pod.CurrentMissionIncarnationNotOnTheMap;
        WorldMapTile Tile = Actor.CurrentMapTile;
        // The tile is emptied and the outgoing unit taken off it before the incoming unit is
        // placed there.
        Tile.GetMutable( IsForAI ).EntityOnThisTile = null;
        Actor.CurrentMapTile = null;
        Tile.GetMutable( IsForAI ).AddEntityToTile( Incoming, random );
        // On the AI copy only occupancy changes; the roster and the pod stay as they were.
        if ( IsForAI )
            return;
        World.Instance.AllGameEntities.Remove( this.ActingEntity );
        // The incoming unit takes the outgoing unit's place in AllGameEntities.
        World.Instance.AllGameEntities.Add( Incoming );
        Pod.CurrentMissionIncarnationNotOnTheMap = null;
        ExoPod Outgoing = this.ActingEntity.GetExoOrNull();
        if ( Outgoing != null )
            Outgoing.CurrentMissionIncarnationNotOnTheMap = this.ActingEntity;
        if ( World.Instance.LocalSelectedEntityID == this.ActingEntity.PrimaryKeyID )
            World.Instance.LocalSelectedEntityID = Incoming.PrimaryKeyID;
        World.Instance.UpdateFogOfWar();
    }

    private void ExecuteAbility( AIMutableGameEntityData Actor, bool IsForAI )
    {
        WorldMapTile Tile = this.TargetTileEffective;
        switch ( this.AbilityType )
        {
            case AbilityType.Whistle:
                // Robots within sensor range hear it and come looking.
                if ( !IsForAI )
                {
                    // Alerts only on the official state; the range is the actor's sensor range,
                    // and the search reads official tiles.
                    List<GameEntity> Robots = this.GetRobotsInRange( Actor, Actor.GetUnitScopeStatInt( ModuleEffectType.IncreaseSensorRange ), false );
                    for ( int i = 0; i < Robots.Count; i++ )
                        Robots[i].HasEverBeenAlerted = true;
                }
                break;
            case AbilityType.ToggleStealth:
                if ( !Actor.CurrentlyInStealth )
                    Actor.SpentStealthTurns++;
                Actor.CurrentlyInStealth = !Actor.CurrentlyInStealth;
                break;
            case AbilityType.DoHacking:
                this.ExecuteHack( Actor, IsForAI );
                break;
            case AbilityType.Virus:
                GameEntity Robot = Tile.GetMutable( IsForAI ).EntityOnThisTile;
                Actor.SpentVirusPoints += Robot.TypeData.CalculateVirusCost();
                // The robot changes sides; the virus cost was checked in IsValidToExecute.
                Robot.GetMutable( IsForAI ).FactionOwnership = Actor.FactionOwnership;
                break;
            case AbilityType.SelfDestruct:
                this.ExecuteSelfDestruct( Actor, IsForAI );
                break;
            case AbilityType.DeploySentryTurret:
                // Points are spent on both copies. The turret entity is created only on the
                // official state, under the keys reserved at creation, so the AI copy never holds
                // a turret.
                Actor.SpentSentryTurretPoints++;
                if ( IsForAI )
                    break;
                GameEntity Turret = GameEntity.CreateNewWithExistingID( this.NewEntityID, this.NewSystemIDs, GameEntityType.PlayerTurret, Tile, Actor.FactionOwnership, false, random );
                World.Instance.AllGameEntities.Add( Turret );
                Turret.ApplyTrapSkillBuffsToNewSentryTurret( Actor );
                break;
            case AbilityType.DeployMine:
                Actor.SpentMineLayerPoints++;
                Tile.GetMutable( IsForAI ).TypeData = WorldMapTileTypeData.Lookup[(int)WorldMapTileType.NewlyPlacedMine];
                // The tile's faction lets ExecuteMove spare the side that placed the mine.
                Tile.GetMutable( IsForAI ).FactionOwnership = Actor.FactionOwnership;
                if ( !IsForAI )
                    Tile.PercentPowerMultiplier = 1f + Actor.GetEffectiveSpawnedUnitStrengthBoost();
                break;
        }
    }

    /// <summary>
    /// The unit blows up like a self-destruct device whose power is multiplied by the unit's
    /// self-destruction level, hurting everything around it, and dies.
    /// </summary>
    private void ExecuteSelfDestruct( AIMutableGameEntityData Actor, bool IsForAI )
    {
        EntitySystemTypeData Device = EntitySystemTypeData.Lookup[(int)EntitySystemType.SelfDestructDevice];
        // AttackPower 50 at level 2 gives 100. Each target then takes 100 × the splash multiplier
        // for its distance, minus its damage reduction; a non-positive result is ignored by
        // DealDamage.
        float Power = Device.AttackPower * Actor.GetUnitScopeStatInt( ModuleEffectType.IncreaseSelfDestructionLevel );
        List<WorldMapTile> Tiles = World.Instance.FillWorkingTilesInRange( this.ActingEntity, Actor.CurrentMapTile, IsForAI, Device.AreaOfEffect_SplashDamageDistance,
            false, false, true, null, WorkingTilesInRangeUsage.ActionReplayExecution );
        for ( int i = 0; i < Tiles.Count; i++ )
        {
            GameEntity Victim = Tiles[i].GetMutable( IsForAI ).EntityOnThisTile;
            if ( Victim != null && Victim != this.ActingEntity )
                this.DealDamage( Victim, Power * Configuration.GetSplashDamageMultiplierForDistance( Tiles[i].WorkingDistance )
                    - Victim.GetMutable( IsForAI ).GetUnitScopeStat( ModuleEffectType.IncreaseDamageReduction, 0 ), Actor.FactionOwnership, this.ActingEntity.TypeData.Type, IsForAI );
        }
        // Releases the shared working tile result under the same usage key. GetRobotsInRange and
        // the potion code use that key too, so these searches must not nest.
        World.Instance.ReleaseWorkingTilesResult( WorkingTilesInRangeUsage.ActionReplayExecution );
        // The unit always dies, taking exactly its remaining health as damage and counting as its
        // own killer.
        this.DealDamage( this.ActingEntity, Actor.CalculateCurrentHealth(), Actor.FactionOwnership, this.ActingEntity.TypeData.Type, IsForAI );
    }

    /// <summary>Living robots not on the unit's side within Range steps, walls stopping the spread.</summary>
    private List<GameEntity> GetRobotsInRange( AIMutableGameEntityData Actor, int Range, bool IsForAI )
    {
        // Walls stop the spread through the working tile search. The result is copied into a new
        // list, so it stays usable after the working tiles are released.
        List<GameEntity> Result = new List<GameEntity>();
        List<WorldMapTile> Tiles = World.Instance.FillWorkingTilesInRange( this.ActingEntity, Actor.CurrentMapTile, IsForAI, Range,
            false, false, true, null, WorkingTilesInRangeUsage.ActionReplayExecution );
        for ( int i = 0; i < Tiles.Count; i++ )
        {
            GameEntity Entity = Tiles[i].GetMutable( IsForAI ).EntityOnThisTile;
            if ( Entity != null && Entity.TypeData.IsRobot && Entity.GetMutable( IsForAI ).FactionOwnership != Actor.FactionOwnership && Entity.GetMutable( IsForAI ).CalculateCurrentHealth() > 0 )
                Result.Add( Entity );
        }
        World.Instance.ReleaseWorkingTilesResult( WorkingTilesInRangeUsage.ActionReplayExecution );
        return Result;
    }

    /// <summary>
    /// What a hacked potion terminal does (official state only). "Lots" is a fixed boost for the
    /// rest of the mission; health amounts scale with the difficulty's health multiplier. "In
    /// sensor range" counts from the hacking unit as the whistle does.
    /// </summary>
    private void TriggerPotionConsequence( PotionConsequenceType Consequence, AIMutableGameEntityData Actor )
    {
        // Health-based amounts scale by this multiplier: 200 × 1.5 gives 300.
        float HealthScale = World.Instance.Difficulty.HealthMagnitudeDependentEffectMultiplier;
        // Both robot lists are built up front whatever the consequence, from the official state
        // and excluding the hacker's side and the dead.
        List<GameEntity> Robots = this.GetRobotsInRange( Actor, Actor.GetUnitScopeStatInt( ModuleEffectType.IncreaseSensorRange ), false );
        List<GameEntity> AllRobots = new List<GameEntity>();
        for ( int i = 0; i < World.Instance.AllGameEntities.Count; i++ )
        {
            GameEntity Entity = World.Instance.AllGameEntities[i];
            if ( Entity.TypeData.IsRobot && Entity.GetMutable( false ).FactionOwnership != Actor.FactionOwnership && Entity.GetMutable( false ).CalculateCurrentHealth() > 0 )
                AllRobots.Add( Entity );
        }
        switch ( Consequence )
        {
            case PotionConsequenceType.OpenAllDoorsInLevel:
                for ( int i = 0; i < World.Instance.AllMapTilesInPlay.Count; i++ )
                {
                    // Every door in play becomes an ordinary Door, whatever it needed before.
                    AIMutableMapTileData Data = World.Instance.AllMapTilesInPlay[i].MutableOfficial;
                    if ( Data.TypeData.IsDoor )
                        Data.TypeData = WorldMapTileTypeData.Lookup[(int)WorldMapTileType.Door];
                }
                break;
            case PotionConsequenceType.AddLotsOfStealthToExo: Actor.AddMissionEffect( ModuleEffectType.IncreaseMaxStoredStealthTurns, 5 ); break;
            case PotionConsequenceType.AddLotsOfAttackPowerToExo: Actor.AddMissionEffect( ModuleEffectType.IncreaseAttackPower, 0.5f ); break;
            case PotionConsequenceType.AddLotsOfHealthToExo: Actor.AddMissionEffect( ModuleEffectType.IncreaseMaxHealth, 200 * HealthScale ); break;
            case PotionConsequenceType.AddLotsOfDamageResistanceToExo: Actor.AddMissionEffect( ModuleEffectType.IncreaseDamageReduction, 20 * HealthScale ); break;
            case PotionConsequenceType.AddLotsOfAttackRangeToExo: Actor.AddMissionEffect( ModuleEffectType.IncreaseAttackRange, 3 ); break;
            case PotionConsequenceType.AddLotsOfSensorRangeToExo: Actor.AddMissionEffect( ModuleEffectType.IncreaseSensorRange, 5 ); break;
            case PotionConsequenceType.HealExo:
                // Full heal: both the damage taken and the regen-eligible damage return to zero.
                Actor.HealthLost = Actor.DamageTakenThatIsEligibleForRegen = 0;
                break;
            case PotionConsequenceType.ResupplyExo:
            case PotionConsequenceType.RepairSystemDamageOnExo:
                // The same loop serves both consequences: resupply sets spent ammo to zero, and
                // repair clears every disable count.
                for ( int i = 0; i < this.ActingEntity.Systems.Count; i++ )
                {
                    if ( this.ActingEntity.Systems[i] == null )
                        continue;
                    if ( Consequence == PotionConsequenceType.ResupplyExo )
                        this.ActingEntity.Systems[i].GetMutable( false ).AmmoSpent = 0;
                    else
                        this.ActingEntity.Systems[i].GetMutable( false ).IsDisabled = 0;
                }
                break;
            case PotionConsequenceType.RestoreHackingPointsToExo: Actor.SpentHackingPoints = 0; break;
            // Draining sets the spent points to the maximum, leaving nothing left to spend.
            case PotionConsequenceType.DrainAllHackingPointsFromExo: Actor.SpentHackingPoints = Actor.GetUnitScopeStatInt( ModuleEffectType.IncreaseMaxHackingPoints ); break;
            case PotionConsequenceType.DrainAllStealthPointsFromExo:
                Actor.SpentStealthTurns = Actor.GetUnitScopeStatInt( ModuleEffectType.IncreaseMaxStoredStealthTurns );
                Actor.CurrentlyInStealth = false;
                break;
            case PotionConsequenceType.DisableMovementOfBotsInSensorRange: AddToAll( Robots, ModuleEffectType.MovementDisabled, 1 ); break;
            case PotionConsequenceType.DisableAttackOfBotsInSensorRange: AddToAll( Robots, ModuleEffectType.AttackDisabled, 1 ); break;
            case PotionConsequenceType.AllBotsInSensorRangeGainExtraActionPerTurn: AddToAll( Robots, ModuleEffectType.RobotOnly_ExtraActions, 1 ); break;
            case PotionConsequenceType.AddLotsOfAttackPowerToAllBotsInLevel: AddToAll( AllRobots, ModuleEffectType.IncreaseAttackPower, 0.5f ); break;
            case PotionConsequenceType.AddLotsOfAttackRangeToAllBotsInLevel: AddToAll( AllRobots, ModuleEffectType.IncreaseAttackRange, 2 ); break;
            case PotionConsequenceType.BerserkAllBotsInSensorRange:
            case PotionConsequenceType.MakeAllBotsInSensorRangeInvisible:
            case PotionConsequenceType.AlertAllBotsInLevel:
                // Alert reaches every living enemy robot in the level; the other two reach only
                // those in sensor range.
                List<GameEntity> Affected = Consequence == PotionConsequenceType.AlertAllBotsInLevel ? AllRobots : Robots;
                for ( int i = 0; i < Affected.Count; i++ )
                {
                    if ( Consequence == PotionConsequenceType.BerserkAllBotsInSensorRange )
                        Affected[i].GetMutable( false ).FactionOwnership = FactionOwnership.ThirdPartyAggressors;
                    else if ( Consequence == PotionConsequenceType.MakeAllBotsInSensorRangeInvisible )
                        Affected[i].GetMutable( false ).RobotOnly_RobotStealthTimeLeft += 5;
                    else
                        Affected[i].HasEverBeenAlerted = true;
                }
                break;
            case PotionConsequenceType.DestroyAllTrapsInSensorRange:
            case PotionConsequenceType.AllFlavorObjejctsInSensorRangeExplode:
                List<WorldMapTile> Tiles = World.Instance.FillWorkingTilesInRange( this.ActingEntity, Actor.CurrentMapTile, false, Actor.GetUnitScopeStatInt( ModuleEffectType.IncreaseSensorRange ),
                    false, false, true, null, WorkingTilesInRangeUsage.ActionReplayExecution );
                // The tiles that qualify are copied out so the working result can be released
                // before any tile changes.
                List<WorldMapTile> Chosen = new List<WorldMapTile>();
                for ( int i = 0; i < Tiles.Count; i++ )
                {
                    WorldMapTileTypeData Data = Tiles[i].MutableOfficial.TypeData;
                    // Traps are tiles that damage whoever stands on them; flavor objects are tiles
                    // whose FlavorObjectSet is not Length.
                    if ( Consequence == PotionConsequenceType.DestroyAllTrapsInSensorRange ? Data.DamagesEntityByAmountWhenAnyUnitStandsOnIt > 0 : Data.FlavorObjectSet != FlavorObjectSet.Length )
                        Chosen.Add( Tiles[i] );
                }
                World.Instance.ReleaseWorkingTilesResult( WorkingTilesInRangeUsage.ActionReplayExecution );
                for ( int i = 0; i < Chosen.Count; i++ )
                {
                    // Each chosen tile becomes floor before its explosion, so the blast falls on a
                    // tile that is already floor.
                    Chosen[i].MutableOfficial.TypeData = WorldMapTileTypeData.Lookup[(int)WorldMapTileType.Floor];
                    if ( Consequence == PotionConsequenceType.AllFlavorObjejctsInSensorRangeExplode )
                        this.Explode( Chosen[i], 100 * HealthScale );
                }
                break;
            case PotionConsequenceType.Explode: this.Explode( this.TargetTileEffective, 200 * HealthScale ); break;
            // Turns of 0 makes DisableRandomSystem empty a weapon's ammo instead of disabling it.
            case PotionConsequenceType.RemoveAllAmmoFromRandomExoWeapon: DisableRandomSystem( this.ActingEntity, false, 0, true ); break;
            case PotionConsequenceType.DisableRandomExoSystem: DisableRandomSystem( this.ActingEntity, false, 3, false ); break;
            // Killing with FactionOwnership.None grants no credits.
            case PotionConsequenceType.KillExo: this.DealDamage( this.ActingEntity, Actor.CalculateCurrentHealth(), FactionOwnership.None, GameEntityType.None, false ); break;
        }
    }

    private static void AddToAll( List<GameEntity> Entities, ModuleEffectType Type, float Magnitude )
    {
        // Adds the mission effect on the official state only.
        for ( int i = 0; i < Entities.Count; i++ )
            Entities[i].GetMutable( false ).AddMissionEffect( Type, Magnitude );
    }

    /// <summary>Damage to the units on and next to the tile (official state).</summary>
    private void Explode( WorldMapTile Center, float Damage )
    {
        // d = -1 is the centre; 0 to 3 are its four neighbours, five tiles in all. Missing
        // neighbours and empty tiles are skipped.
        for ( int d = -1; d < 4; d++ )
        {
            WorldMapTile Tile = d < 0 ? Center : Center.GetAdjacentTileByIndex( d );
            if ( Tile != null && Tile.MutableOfficial.EntityOnThisTile != null )
                this.DealDamage( Tile.MutableOfficial.EntityOnThisTile, Damage, FactionOwnership.None, GameEntityType.None, false );
        }
    }

    public static void DoUnitDeathSound( GameEntityTypeData TypeData )
    {
        // Exo units use one death sound and everything else uses the robot sound.
        Game.Instance.PlayRandomSound( SoundType.GeneralSound, TypeData.Category == GameEntityCategory.Exo ? "ExoDeath" : "RobotDeath" );
    }

    /// <summary>The fields DeserializeFrom reads, in its order; units, systems and tiles go by key.</summary>
    public void SerializeTo( ZenmevelSerializationBuffer Buffer )
    {
        // References are written as keys and null as -1. The playback-only fields (progress,
        // position, angle) are not sent.
        Buffer.AddItem( (int)this.Type )
            .AddItem( this.ActingEntity == null ? -1 : this.ActingEntity.PrimaryKeyID )
            .AddItem( this.ActingEntitySystem == null ? -1 : this.ActingEntitySystem.PrimaryKeyID )
            .AddItem( this.TargetTileEffective == null ? -1 : this.TargetTileEffective.MapTilePrimaryKeyID )
            .AddItem( this.IsFromDirectOrder )
            .AddItem( this.MessageID )
            .AddItem( this.UsingAlternateFireMode )
            .AddItem( this.ExoPodID )
            .AddItem( (int)this.AbilityType )
            .AddItem( this.Message )
            .AddItem( this.SecondaryMessage )
            .AddItem( this.NewEntityID )
            .AddItem( this.NewSystemIDs.Count );
        // The count comes first so the reader knows how many keys follow.
        for ( int i = 0; i < this.NewSystemIDs.Count; i++ )
            Buffer.AddItem( this.NewSystemIDs[i] );
    }

    public static ActionReplay DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer )
    {
        ActionReplay Replay = new ActionReplay();
        Replay.Type = (ActionReplayType)InputBuffer.ReadInt32();
        // Resolved by key on the receiving machine. When no unit is found here, the replay fails
        // IsValidToExecute.
        Replay.ActingEntity = World.Instance.FindGameEntityByID( InputBuffer.ReadInt32() );
        // The system key is always read, even without an actor, so the fields after it stay
        // aligned.
        int SystemID = InputBuffer.ReadInt32();
        if ( Replay.ActingEntity != null )
            Replay.ActingEntitySystem = Replay.ActingEntity.FindSystemByPrimaryKeyID( SystemID );
        Replay.TargetTileEffective = World.Instance.FindMapTileByPrimaryKeyID( InputBuffer.ReadInt32() );
        Replay.IsFromDirectOrder = InputBuffer.ReadBool();
        Replay.MessageID = InputBuffer.ReadInt32();
        Replay.UsingAlternateFireMode = InputBuffer.ReadBool();
        Replay.ExoPodID = InputBuffer.ReadInt32();
        Replay.AbilityType = (AbilityType)InputBuffer.ReadInt32();
        Replay.Message = InputBuffer.ReadString();
        Replay.SecondaryMessage = InputBuffer.ReadString();
        Replay.NewEntityID = InputBuffer.ReadInt32();
        // Reads back the count written by SerializeTo, then that many system keys.
        int Count = InputBuffer.ReadInt32();
        for ( int i = 0; i < Count; i++ )
            Replay.NewSystemIDs.Add( InputBuffer.ReadInt32() );
        return Replay;
    }
}
