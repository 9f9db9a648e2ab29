/*
 * Plays the exo's orders in a real generated mission and checks what they do to the official
 * state: moving, facing, shooting, killing, hacking doors, floor damage, waiting, switching exos
 * and the areas weapons hit. Each test starts a fresh easy campaign whose first reachable
 * non-assassination mission is started through the order that starts it, then adds a DumBot 4
 * tiles from the exo. Order fills a queued use for the exo and hands it to Play, which runs the
 * game's per-step calls a fixed number of times so that the robots' turns and replays finish too.
 * Free picks target tiles by Manhattan distance, since the map differs between runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Orders given through Game.QueueAbilityUse in a generated mission, played by the game's steps
/// (the robots take their turns too); the results are read from the official state.
/// </summary>
public class OrdersTests : IDisposable
{
    /// <summary>
    /// The exo placed on the map at mission start; the reserve pod's exo waits off the map.
    /// </summary>
    internal readonly GameEntity exo;
    internal readonly GameEntity robot;
    private readonly ExoPod reservePod;
    private readonly RunStatus statusBefore;

    /// <summary>
    /// A new campaign whose first mission is started through the order that starts it; a robot is
    /// then set down 4 tiles from the exo, on a tile the exo sees.
    /// </summary>
    public OrdersTests()
    {
        this.statusBefore = TestGame.Prepare();
        TestGame.StartCampaign( GeneralDifficulty.Easy, GameEntityType.PlayerChassis_Siege1, GameEntityType.PlayerChassis_Science1, GameEntityType.None, new List<ConductType>() );
        // Anything the campaign start left queued is dropped, so the first use played is the
        // mission start.
        Game.Instance.CancelAllQueuedAbilityUses();
        World World = World.Instance;
        QueuedAbilityUse Start = QueuedAbilityUse.Create( AbilityType.StartMissionAtCityMapNode );
        // Not an assassination: a first day's has no bosses yet, so it is won on arrival.
        Start.Magnitude = World.AllCityMapNodes.Find( Node => Node.TypeData.MissionMapType != MissionMapType.None
            && Node.TypeData.MissionVictoryConditionType != MissionVictoryConditionType.AllBossesDestroyed
            && Node.GetFogOfWarDistance() <= World.CommanderData.GetEffectiveCityMapDeploymentRange() ).PrimaryKeyID;
        // Magnitude holds the chosen node's key, which the mission start order reads.
        Assert.Equal( AbilityUseResultType.Success, Play( Start ).Result.ResultType );

        exo = World.GetLocalExoEntity();
        reservePod = World.AllExoPods[1];
        // The robot is added to the world's entity list by hand on the next line.
        robot = GameEntity.CreateNewOnServerOnly( GameEntityType.DumBot, Free( 4 ), FactionOwnership.RobotArmy, -1, false, new MersenneTwister( 1 ) );
        World.AllGameEntities.Add( robot );
    }

    public void Dispose()
    {
        TestGame.Clear( this.statusBefore );
    }

    /// <summary>An empty open tile at that distance from the exo (that the exo sees, unless Unseen).</summary>
    internal WorldMapTile Free( int Distance, bool Unseen = false )
    {
        WorldMapTile From = exo.GetMutable( false ).CurrentMapTile;
        // Find returns the first match in the tile list, or null when no tile fits.
        return World.Instance.AllMapTilesInPlay.Find( Tile => Tile.GetManhattanTo( From ) == Distance && Tile.MutableOfficial.TypeData.IsOpenTerrain
            && Tile.MutableOfficial.EntityOnThisTile == null && ( Unseen || World.Instance.IsLineOfSightBetweenPoints( false, From, Tile, exo ) ) );
    }

    /// <summary>Queues the order for the exo and plays it; returns the use.</summary>
    internal QueuedAbilityUse Order( AbilityType Type, WorldMapTile Target, EntitySystem WithSystem = null )
    {
        QueuedAbilityUse Use = QueuedAbilityUse.Create( Type );
        // IntMagnitude names the acting unit, TargetPoint.X the target tile's key (-1 for none),
        // and OriginPoint.X the system used.
        Use.IntMagnitude = exo.PrimaryKeyID;
        Use.TargetPoint.X = Target == null ? -1 : Target.MapTilePrimaryKeyID;
        if ( WithSystem != null )
            Use.OriginPoint.X = WithSystem.PrimaryKeyID;
        return Play( Use );
    }

    /// <summary>Queues the use and runs the game's steps (Game.ProcessSimStep) until all has played.</summary>
    internal static QueuedAbilityUse Play( QueuedAbilityUse Use )
    {
        World W = World.Instance;
        // A large frame time lets timed effects and replays finish within the fixed number of
        // rounds below.
        Game.Instance.GameDeltaTime = 10;
        Game.Instance.QueueAbilityUse( Use );
        // The loop runs 20 times whatever happens, so an order whose effects need more rounds
        // shows up as failed asserts.
        for ( int i = 0; i < 20; i++ )
        {
            Game.Instance.HandleQueuedAbilityUses();
            W.GeneralPerLoopCleanupOnAllMachines();
            W.ProcessSimStepOnPrimaryMachineOnly();
            W.HandlePrimarySimPerTurnStuff();
            W.ContinuePlayBackOfCurrentActionReplayEntity();
        }
        return Use;
    }

    [Fact]
    public void AMoveEntersTheTileAndUncoversWhatTheExoSees()
    {
        WorldMapTile From = exo.GetMutable( false ).CurrentMapTile;
        WorldMapTile To = Free( 1 );
        Assert.Equal( AbilityUseResultType.Success, Order( AbilityType.KeySingleTileMovementOrderFromPlayer, To ).Result.ResultType );
        Assert.Same( To, exo.GetMutable( false ).CurrentMapTile );
        Assert.Same( exo, To.MutableOfficial.EntityOnThisTile );
        Assert.Null( From.MutableOfficial.EntityOnThisTile );
        // The shared fog and the fog of exo 0 keep current vision of the tile left, while exo 1,
        // not on the map, keeps only having seen it.
        Assert.Equal( FogOfWarState.CurrentVision, From.MutableOfficial.FogOfWarStateShared );
        Assert.Equal( FogOfWarState.CurrentVision, From.MutableOfficial.FogOfWarStateByExo[0] );
        Assert.Equal( FogOfWarState.SeenButNoCurrentVision, From.MutableOfficial.FogOfWarStateByExo[1] );

        // Onto the robot, or two tiles at once: refused, nothing moves.
        From.MutableOfficial.AddEntityToTile( robot, null );
        // The robot now stands on the tile the exo came from, so stepping back is refused; a tile
        // two away is refused because a single-tile move cannot reach it.
        Assert.Equal( AbilityUseResultType.EntityCannotEnterTile, Order( AbilityType.KeySingleTileMovementOrderFromPlayer, From ).Result.ResultType );
        Assert.Equal( AbilityUseResultType.EntityCannotPathThere, Order( AbilityType.KeySingleTileMovementOrderFromPlayer, Free( 2 ) ).Result.ResultType );
        Assert.Same( To, exo.GetMutable( false ).CurrentMapTile );
    }

    [Fact]
    public void AMoveLeavesTheExoFacingTheWayItStepped()
    {
        WorldMapTile From = exo.GetMutable( false ).CurrentMapTile;
        WorldMapTile To = Free( 1 );
        Order( AbilityType.KeySingleTileMovementOrderFromPlayer, To );
        // The arrow keys' facings (Game.KeyInput.cs): North 0, East 90, South 180, West 270; a move sways up to 6 below.
        float Off = exo.FacingDegreesOfLastOfficialAction - (int)From.GetDirectionByNeighbor( To ) * 90;
        // Adding 366 keeps the value positive before the modulo: an offset of -4 gives 2 and 0
        // gives 6, so offsets from 6 degrees below to exactly on the step's direction pass.
        Assert.InRange( ( Off + 366 ) % 360, 0, 6 );
    }

    [Fact]
    public void AnAttackInRangeHurtsTheRobotAndSpendsAmmoUntilTheGunIsEmpty()
    {
        EntitySystem Gun = exo.Systems[0];
        AIMutableSystemData GunData = Gun.GetMutable( false );
        WorldMapTile Target = robot.GetMutable( false ).CurrentMapTile;
        // Ammo, expected damage and health are read before the shot, so each assert below compares
        // against them.
        int Ammo = GunData.CalculateCurrentAmmo();
        // The extra health keeps the shot from killing the robot, so its health can be compared
        // after.
        robot.GetMutable( false ).AddMissionEffect( ModuleEffectType.IncreaseMaxHealth, 10000 );
        int Damage = Mathf.RoundToInt( exo.GetMutable( false ).CalculateDamageIDoToHim( robot, Gun, 1, true ) );
        int Health = robot.GetMutable( false ).CalculateCurrentHealth();

        Order( AbilityType.DirectAttackOrderFromPlayer_DirectShot, Target, Gun );
        Assert.Equal( Ammo - 1, GunData.CalculateCurrentAmmo() );
        Assert.True( Damage > 0 );
        Assert.Equal( Health - Damage, robot.GetMutable( false ).CalculateCurrentHealth() );

        // Out of range, then with no ammo left: the order is taken but no shot is made.
        WorldMapTile Far = null; // the first free tile past the range; the map is random
        // The first free tile past the gun's range, seen or not, tried up to distance 99.
        for ( int Distance = GunData.GetEffectiveAttackRange() + 1; Far == null && Distance < 100; Distance++ )
            Far = Free( Distance, true );
        Far.MutableOfficial.AddEntityToTile( robot, null );
        // The order itself is accepted; only the shot is not made, as the attack count below
        // shows.
        Assert.Equal( AbilityUseResultType.Success, Order( AbilityType.DirectAttackOrderFromPlayer_DirectShot, Far, Gun ).Result.ResultType );
        // Spending the full maximum leaves the gun empty before the robot is put back in range.
        GunData.AmmoSpent = GunData.GetEffectiveMaxAmmo();
        Target.MutableOfficial.AddEntityToTile( robot, null );
        Order( AbilityType.DirectAttackOrderFromPlayer_DirectShot, Target, Gun );
        Assert.Equal( Health - Damage, robot.GetMutable( false ).CalculateCurrentHealth() );
        Assert.Equal( 1, exo.GetMutable( false ).NumberOfAttacksMade );
    }

    [Fact]
    public void AKillingShotRemovesTheRobotThroughRemoveGameEntityFromAIWithTheKiller()
    {
        AIMutableGameEntityData Robot = robot.GetMutable( false );
        // One health left, so any damaging shot kills.
        Robot.HealthLost = Robot.CalculateMaxHealth() - 1;
        int Credits = World.Instance.Credits;
        Order( AbilityType.DirectAttackOrderFromPlayer_GroundShot, Robot.CurrentMapTile, exo.Systems[0] );
        Assert.True( Robot.CalculateCurrentHealth() < -100000 );
        Assert.Null( Robot.CurrentMapTile );
        Assert.True( robot.iHaveAlreadyLoggedMyDeath );
        Assert.Equal( 1, Game.Instance.CurrentLocalPlayerProfile.RedStats.TotalKills );
        // The kill grants the robot type's credits and counts in the profile's red stats.
        Assert.Equal( Credits + robot.TypeData.CalculateCreditsToGrant(), World.Instance.Credits );
        Assert.False( Game.Instance.GetHasQueuedAbilityUses() );
    }

    [Fact]
    public void ElectricFloorHurtsTheUnitOnItAtEachTurnsEndUntilItWalksOff()
    {
        AIMutableGameEntityData Exo = exo.GetMutable( false );
        foreach ( GameEntity Entity in World.Instance.AllGameEntities.FindAll( Entity => Entity != exo ) )
            Entity.GetMutable( false ).ParalysisTimeRemaining = 99;
        Exo.CurrentMapTile.MutableOfficial.TypeData = WorldMapTileTypeData.Lookup[(int)WorldMapTileType.ElectricFloor];
        int Damage = Exo.CurrentMapTile.MutableOfficial.GetEffectiveAttackPower();
        Order( AbilityType.WaitOrderFromPlayer, null );
        Order( AbilityType.WaitOrderFromPlayer, null );
        Assert.True( Damage > 0 );
        // The second turn's end first regenerates what the shields may of the first one's damage.
        Assert.Equal( 2 * Damage - Math.Min( Damage, Exo.GetUnitScopeStatInt( ModuleEffectType.IncreaseAutohealPerTurn ) ), Exo.HealthLost );

        int Lost = Exo.HealthLost;
        // After the exo steps off the floor, a further wait may heal but must add no loss.
        Order( AbilityType.KeySingleTileMovementOrderFromPlayer, Free( 1 ) );
        Order( AbilityType.WaitOrderFromPlayer, null );
        Assert.True( Exo.HealthLost <= Lost );
    }

    [Fact]
    public void AHackOpensALockedDoorOnlyWhileTheExoHasTheHackingPoints()
    {
        WorldMapTile Door = Free( 1 );
        Door.MutableOfficial.TypeData = WorldMapTileTypeData.Lookup[(int)WorldMapTileType.LockedDoor];
        AIMutableGameEntityData Exo = exo.GetMutable( false );
        // All hacking points are spent first, so the first hack must leave the door shut.
        Exo.SpentHackingPoints = Exo.GetUnitScopeStatInt( ModuleEffectType.IncreaseMaxHackingPoints );
        Order( AbilityType.DirectHackOrderFromPlayer, Door );
        Assert.False( Door.GetCanBeEnteredBy( exo, false, true, true ) );

        Exo.SpentHackingPoints = 0;
        // Ten more points are then given; the spent points afterwards must equal the door's cost.
        Exo.AddMissionEffect( ModuleEffectType.IncreaseMaxHackingPoints, 10 );
        Order( AbilityType.DirectHackOrderFromPlayer, Door );
        Assert.True( Door.GetCanBeEnteredBy( exo, false, true, true ) );
        Assert.Equal( Door.GetHackingCost( false ), Exo.SpentHackingPoints );
        // Hacking the exo's own tile is refused because it is not a door.
        Assert.Equal( AbilityUseResultType.WorldMapTileIsNotDoor, Order( AbilityType.DirectHackOrderFromPlayer, Exo.CurrentMapTile ).Result.ResultType );
    }

    [Fact]
    public void AWaitEndsTheExosTurnAndASwitchPutsTheReserveExoInItsPlace()
    {
        Order( AbilityType.WaitOrderFromPlayer, null );
        Assert.Equal( 1, exo.GetMutable( false ).NumberOfActionsTaken );

        WorldMapTile Tile = exo.GetMutable( false ).CurrentMapTile;
        GameEntity Reserve = reservePod.CurrentMissionIncarnationNotOnTheMap;
        QueuedAbilityUse Use = QueuedAbilityUse.Create( AbilityType.StartSwitchToExo );
        // The switch takes the exo now on the map in IntMagnitude and the reserve pod's key in
        // TargetPoint.X.
        Use.IntMagnitude = exo.PrimaryKeyID;
        Use.TargetPoint.X = reservePod.PrimaryKeyID;
        Play( Use );
        Assert.Equal( Reserve.PrimaryKeyID, World.Instance.LocalSelectedEntityID );
        Assert.Same( Reserve, Tile.MutableOfficial.EntityOnThisTile );
        // The swapped-out exo becomes its own pod's off-map incarnation and leaves the entity
        // list.
        Assert.Same( exo, exo.GetExoOrNull().CurrentMissionIncarnationNotOnTheMap );
        Assert.DoesNotContain( exo, World.Instance.AllGameEntities );
    }

    [Fact]
    public void WhenTheExoOnTheMapDiesTheReserveExoTakesItsTileAndTheMissionIsLostOnlyWhenNoneIsLeft()
    {
        WorldMapTile Tile = exo.GetMutable( false ).CurrentMapTile;
        GameEntity Reserve = reservePod.CurrentMissionIncarnationNotOnTheMap;
        // The lost health only takes effect when a wait is played, which also runs the end-of-turn
        // checks.
        exo.GetMutable( false ).HealthLost = 999999;
        Play( QueuedAbilityUse.Create( AbilityType.WaitOrderFromPlayer ) );
        Assert.Same( Reserve, Tile.MutableOfficial.EntityOnThisTile );
        Assert.Equal( Reserve.PrimaryKeyID, World.Instance.LocalSelectedEntityID );
        // The reserve steps in, so no mission end is detected while an exo remains.
        Assert.Equal( GameEndType.None, World.Instance.DetectedMissionEnd );

        Reserve.GetMutable( false ).HealthLost = 999999;
        Play( QueuedAbilityUse.Create( AbilityType.WaitOrderFromPlayer ) );
        Assert.Equal( GameEndType.Loss, World.Instance.DetectedMissionEnd );
    }

    [Fact]
    public void TheCycleKeyWithANonExoSelectedAndNoExoInReserveEnds()
    {
        KeyBindData.Initialize();
        reservePod.CurrentMissionIncarnationNotOnTheMap = null;
        World.Instance.LocalSelectedEntityID = robot.PrimaryKeyID;
        // The key handler runs on a worker thread and must return within 5 seconds, so a handler
        // that keeps cycling fails the assert instead of hanging the test run.
        Assert.True( System.Threading.Tasks.Task.Run( () => Game.Instance.OnKeyDownFirst( KeyBind.CycleExoForward, InputSource.Keyboard ) ).Wait( 5000 ) );
    }

    [Fact]
    public void TheCustomizationOffersToWarpInTheReserveExoOnlyWhileManualSwitchingIsAllowed()
    {
        // Opting out of the hot tips keeps them from covering the window.
        World.Instance.ThisSessionOptOutStatuses[(int)OptOutType.CustomizationAndLootHotTips] = true;
        ExoCustomizationWindow.Instance.Show( 1 );
        GuiTests.Frame();
        ZenmevelButton Warp = HudTests.Field<ZenmevelButton>( ExoCustomizationWindow.Instance, "WarpInExoButton" );
        Assert.True( Warp.IsVisible );
        World.Instance.EnabledConducts.Add( ConductType.CannotManuallySwitchExos );
        GuiTests.Frame();
        Assert.False( Warp.IsVisible );
        // The window is hidden at the end.
        ExoCustomizationWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
    }

    [Fact]
    public void AConicalShotSplashesOnlyTilesNoNearerToTheShooterThanTheTarget()
    {
        GameEntity Ninja = GameEntity.CreateNewOnServerOnly( GameEntityType.NinjaBot, Free( 1 ), FactionOwnership.RobotArmy, -1, false, new MersenneTwister( 1 ) );
        EntitySystem Gun = Ninja.Systems.Find( S => S != null && S.TypeData.AreaOfEffect_Type == AOEType.Conical );
        WorldMapTile From = Ninja.GetMutable( false ).CurrentMapTile;
        // A target three tiles away whose four neighbours all lie inside the map, so the cone is
        // not cut by the map's edge.
        WorldMapTile Target = World.Instance.AllMapTilesInPlay.Find( T => T.GetManhattanTo( From ) == 3 && System.Linq.Enumerable.All( new[] { 0, 1, 2, 3 },
            D => T.GetNeighborByDirection( (FourDirection)D ) != null && T.GetNeighborByDirection( (FourDirection)D ).MutableOfficial.TypeData.SpecialFunction != WorldMapTileSpecialFunction.OutOfBounds ) );
        ZenmevelSparseLookup<int, float> Hit = Gun.GetTilesAffectedByAOE( false, Target, false );
        // More than one tile must be hit, so the distance checks below cover more than the target
        // alone.
        Assert.True( Hit.GetPairCount() > 1 );
        for ( int i = 0; i < Hit.GetPairCount(); i++ )
            Assert.True( World.Instance.FindMapTileByPrimaryKeyID( Hit.GetPairByIndex( i ).Key ).GetManhattanTo( From ) >= Target.GetManhattanTo( From ) );
    }

    [Fact]
    public void ARingShotHitsTheTargetAndTheTilesAtItsRadiusOnly()
    {
        GameEntity Eagle = GameEntity.CreateNewOnServerOnly( GameEntityType.EagleBot, Free( 1 ), FactionOwnership.RobotArmy, -1, false, new MersenneTwister( 1 ) );
        EntitySystem Gun = Eagle.Systems.Find( S => S.TypeData.AreaOfEffect_Type == AOEType.Ring );
        WorldMapTile Target = robot.GetMutable( false ).CurrentMapTile;
        ZenmevelSparseLookup<int, float> Hit = Gun.GetTilesAffectedByAOE( false, Target, false );
        Assert.True( Hit.GetPairCount() > 1 );
        for ( int i = 0; i < Hit.GetPairCount(); i++ )
            Assert.Contains( World.Instance.FindMapTileByPrimaryKeyID( Hit.GetPairByIndex( i ).Key ).GetManhattanTo( Target ), new[] { 0, 2 } );
    }
}
