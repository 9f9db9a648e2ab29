/*
 * Tests each robot type's special rule and two conducts by placing robots around the exo and
 * DumBot taken from the OrdersTests mission, then issuing orders through that mission. Add creates
 * a robot, registers it with the world and sets it up through Sturdy. Near, Farther, InTheOpen and
 * InSight pick the tiles that set the distances each rule depends on. Shoot and Wait each give one
 * player order, and the robots' turn follows. The assertions compare HealthLost, attack and action
 * counts, ammo or credits against values worked out beforehand, mostly by Damage.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The unit types' own rules and the conducts, in the mission OrdersTests starts: its own robots
/// are gone, its DumBot holds still, and each test sets down the robots it needs, all of them (and
/// the exo) too sturdy to die of a shot.
/// </summary>
public class TypeRulesTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test gets a freshly built mission, and
    /// Dispose tears it down again.
    /// </summary>
    private readonly OrdersTests mission = new OrdersTests();
    private readonly GameEntity exo, dumBot;
    private readonly WorldMapTile target;

    public TypeRulesTests()
    {
        exo = mission.exo;
        dumBot = mission.robot;
        // Captured before any robot moves, so Shoot keeps aiming at this tile even after a test
        // moves the DumBot off it and puts another robot there.
        target = dumBot.GetMutable( false ).CurrentMapTile;
        // Every entity other than the exo and DumBot gets a HealthLost of 999999999, which leaves
        // only the robots each test adds.
        foreach ( GameEntity Entity in World.Instance.AllGameEntities )
        {
            if ( Entity != exo && Entity != dumBot )
                Entity.GetMutable( false ).HealthLost = 999999999;
        }
        exo.GetMutable( false ).AddMissionEffect( ModuleEffectType.IncreaseMaxHealth, 100000 );
        Sturdy( dumBot, false );
    }

    public void Dispose()
    {
        mission.Dispose();
    }

    /// <summary>Alert, or held still by paralysis.</summary>
    private static GameEntity Sturdy( GameEntity Robot, bool Active )
    {
        // The extra 100000 max health keeps test robots alive through the exo's shots, so their
        // HealthLost keeps counting the full damage.
        Robot.GetMutable( false ).AddMissionEffect( ModuleEffectType.IncreaseMaxHealth, 100000 );
        Robot.HasEverBeenAlerted = Active;
        // Active clears paralysis and marks the robot as alerted, so it acts on the robots' turn;
        // otherwise 1000 turns of paralysis keep it idle for the whole test.
        Robot.GetMutable( false ).ParalysisTimeRemaining = Active ? 0 : 1000;
        return Robot;
    }

    private static GameEntity Add( GameEntityType Type, WorldMapTile Tile, bool Active = false )
    {
        // Seeding the MersenneTwister with 1 makes every created robot roll the same values on
        // every run.
        GameEntity Robot = GameEntity.CreateNewOnServerOnly( Type, Tile, FactionOwnership.RobotArmy, -1, false, new MersenneTwister( 1 ) );
        World.Instance.AllGameEntities.Add( Robot );
        return Sturdy( Robot, Active );
    }

    /// <summary>An empty open tile other than Of, at most Within steps from it.</summary>
    private static WorldMapTile Near( WorldMapTile Of, int Within, Predicate<WorldMapTile> Also = null )
    {
        // List.Find returns the first match in list order, or null when no tile fits, in which
        // case the caller fails on the null tile.
        return World.Instance.AllMapTilesInPlay.Find( Tile => Tile != Of && Tile.GetManhattanTo( Of ) <= Within && Open( Tile ) && ( Also == null || Also( Tile ) ) );
    }

    private static bool Open( WorldMapTile Tile )
    {
        // The null check comes first because Along returns null for a location with no tile, such
        // as one off the map's edge.
        return Tile != null && Tile.MutableOfficial.TypeData.IsOpenTerrain && Tile.MutableOfficial.EntityOnThisTile == null;
    }

    private static WorldMapTile Along( WorldMapTile Tile, int Columns )
    {
        // Only the column changes, and a negative Columns counts backward along the same row.
        return World.Instance.FindMapTileAtWorldMapLocationInWorldMapCoordinates( Tile.WorldMapCoordinateCol + Columns, Tile.WorldMapCoordinateRow );
    }

    private WorldMapTile Here()
    {
        return exo.GetMutable( false ).CurrentMapTile;
    }

    /// <summary>More than 5 steps from the exo.</summary>
    private WorldMapTile Farther()
    {
        // int.MaxValue lifts Near's distance cap, so the predicate alone decides and any open
        // empty tile more than 5 from the exo will do.
        return Near( Here(), int.MaxValue, Tile => Tile.GetManhattanTo( Here() ) > 5 );
    }

    /// <summary>
    /// Moves the exo to a row with open floor 3 and 6 tiles on and no building near for a robot to
    /// shoot at instead; returns the tile 3 on.
    /// </summary>
    private WorldMapTile InTheOpen()
    {
        // Spot needs open tiles 3 either side of it, a line of sight back to the tile 3 before it,
        // and no building within 8. With the exo at column c−3, a robot on Spot at c is 3 away and
        // the tile at c+3 is 6 away.
        WorldMapTile Spot = World.Instance.AllMapTilesInPlay.Find( Tile => Open( Tile ) && Open( Along( Tile, -3 ) ) && Open( Along( Tile, 3 ) )
            && World.Instance.IsLineOfSightBetweenPoints( false, Tile, Along( Tile, -3 ), null )
            && !World.Instance.AllMapTilesInPlay.Exists( Building => Building.MutableOfficial.TypeData.IsBuilding && Building.GetManhattanTo( Tile ) <= 8 ) );
        // This moves the exo. If no Spot was found, Along receives null and the test fails here.
        Along( Spot, -3 ).MutableOfficial.AddEntityToTile( exo, null );
        return Spot;
    }

    /// <summary>Within the machine gun's 6 of the exo, with a line of sight to it.</summary>
    private bool InSight( WorldMapTile Tile )
    {
        return Tile.GetManhattanTo( Here() ) <= 6 && World.Instance.IsLineOfSightBetweenPoints( false, Tile, Here(), null );
    }

    /// <summary>The exo fires its machine gun at the DumBot's first tile; the robots' turn follows.</summary>
    private void Shoot()
    {
        mission.Order( AbilityType.DirectAttackOrderFromPlayer_DirectShot, target, exo.Systems[0] );
    }

    private void Wait()
    {
        mission.Order( AbilityType.WaitOrderFromPlayer, null );
    }

    private int Damage( GameEntity Victim )
    {
        // The damage is computed before the shot because the shot changes health. It is rounded
        // with Mathf.RoundToInt, the same way the silence test rounds its shares.
        return Mathf.RoundToInt( exo.GetMutable( false ).CalculateDamageIDoToHim( Victim, exo.Systems[0], 1, true ) );
    }

    private static int Lost( GameEntity Entity )
    {
        // HealthLost starts at 0 and grows with each hit, so it reads as the damage taken so far.
        return Entity.GetMutable( false ).HealthLost;
    }

    [Fact]
    public void AShieldBotTakesTheHitsOnItsAlliesAndASilenceBotPassesAQuarterOfItsOwnToThem()
    {
        // The ShieldBot sits within 5 of the DumBot, so it takes the whole hit, and its loss must
        // equal the damage the DumBot would have taken.
        GameEntity Shield = Add( GameEntityType.ShieldBot, Near( target, 5 ) );
        int ToDumBot = Damage( dumBot );
        Shoot();
        Assert.Equal( 0, Lost( dumBot ) );
        Assert.Equal( ToDumBot, Lost( Shield ) );

        // Setting the shield's HealthLost to its max health takes it out, so the second half runs
        // without its protection.
        Shield.GetMutable( false ).HealthLost = Shield.GetMutable( false ).CalculateMaxHealth();
        // The DumBot must leave the target tile before the SilenceBot can be put there. Near was
        // evaluated while the DumBot still stood on the target, and it never returns that tile.
        Near( target, 5 ).MutableOfficial.AddEntityToTile( dumBot, null );
        GameEntity Silence = Add( GameEntityType.SilenceBot, target );
        int ToSilence = Damage( Silence );
        Shoot();
        // If ToSilence were 40, the SilenceBot would lose 30 and the DumBot, as its ally, would
        // lose 10.
        Assert.Equal( Mathf.RoundToInt( ToSilence * 0.75f ), Lost( Silence ) );
        Assert.Equal( Mathf.RoundToInt( ToSilence * 0.25f ), Lost( dumBot ) );
    }

    [Fact]
    public void APlayerShotMissesWhileARadarBotIsWithinFiveOfTheShooter()
    {
        GameEntity Radar = Add( GameEntityType.RadarBot, Near( Here(), 5 ) );
        Shoot();
        // The attack is counted but deals no damage, which shows the shot missed instead of never
        // being fired.
        Assert.Equal( 1, exo.GetMutable( false ).NumberOfAttacksMade );
        Assert.Equal( 0, Lost( dumBot ) );

        // With the RadarBot moved more than 5 away, the same shot lands for its full computed
        // damage.
        Farther().MutableOfficial.AddEntityToTile( Radar, null );
        Shoot();
        Assert.Equal( Damage( dumBot ), Lost( dumBot ) );
    }

    [Fact]
    public void EverySecondShotOfABlunderBotFliesOffWhereItsBlastSparesItsTarget()
    {
        // A large negative autoheal stops the exo healing between turns, so Lost(exo) becomes a
        // running total of every hit.
        exo.GetMutable( false ).AddMissionEffect( ModuleEffectType.IncreaseAutohealPerTurn, -100000 );
        GameEntity Blunder = Add( GameEntityType.BlunderBot, InTheOpen(), true );
        Wait();
        int Hit = Lost( exo );
        Assert.True( Hit > 0 );
        Wait();
        Assert.Equal( 2, Blunder.GetMutable( false ).NumberOfAttacksMade );
        // The second attack is counted but the total is unchanged, so that shot's blast reached
        // nothing of the exo's.
        Assert.Equal( Hit, Lost( exo ) );
    }

    [Fact]
    public void AScorpionBotShootsForFreeWhenSomethingFiresNearAndADragonBotActsWhenAShotMissesNear()
    {
        GameEntity Scorpion = Add( GameEntityType.ScorpionBot, mission.Free( 1 ), true );
        Wait();
        Assert.Equal( 0, Scorpion.Systems[1].GetMutable( false ).AmmoSpent );
        Shoot();
        // Only the exo's shot spends one round of the scorpion's second system, because waiting
        // spent none.
        Assert.Equal( 1, Scorpion.Systems[1].GetMutable( false ).AmmoSpent );

        // The scorpion is taken out so that its free shot no longer acts in the dragon half of the
        // test.
        Scorpion.GetMutable( false ).HealthLost = Scorpion.GetMutable( false ).CalculateMaxHealth();
        exo.GetMutable( false ).AddMissionEffect( ModuleEffectType.MissesEveryXShots, 1 );
        // The DragonBot must be within 5 of the target and in the exo's sight, and
        // MissesEveryXShots set to 1 makes the exo's next shot a miss.
        GameEntity Dragon = Add( GameEntityType.DragonBot, Near( target, 5, InSight ), true );
        Wait();
        Assert.Equal( 1, Dragon.GetMutable( false ).NumberOfActionsTaken );
        Shoot();
        // The count goes from 1 to 3 rather than 2: one more action than a plain turn gives.
        Assert.Equal( 3, Dragon.GetMutable( false ).NumberOfActionsTaken );
    }

    [Fact]
    public void AStealthBotHidesWhenAPlayerUnitAttacksWithinFiveOfIt()
    {
        // One StealthBot is placed within 5 of the exo and one more than 5 away, so a single shot
        // tests both sides of the rule.
        GameEntity Near5 = Add( GameEntityType.StealthBot, Near( Here(), 5 ) ), Far = Add( GameEntityType.StealthBot, Farther() );
        Shoot();
        Assert.True( Near5.GetMutable( false ).RobotOnly_GetEffectiveIsInvisible() );
        Assert.False( Far.GetMutable( false ).RobotOnly_GetEffectiveIsInvisible() );
    }

    [Fact]
    public void EachHitOfADiamondBotGrantsHalfItsCreditValue()
    {
        GameEntity Diamond = Add( GameEntityType.DiamondBot, InTheOpen(), true );
        int Credits = World.Instance.Credits;
        Wait();
        Assert.Equal( 1, Diamond.GetMutable( false ).NumberOfAttacksMade );
        // If CalculateCreditsToGrant returned 30, credits would rise by 15 for the single hit.
        Assert.Equal( Credits + Mathf.RoundToInt( 0.5f * Diamond.TypeData.CalculateCreditsToGrant() ), World.Instance.Credits );
    }

    [Fact]
    public void UnderTriplePowerCostEveryPartDrawsThreeTimesItsPower()
    {
        ExoPod Pod = exo.GetExoOrNull();
        EntitySystem Gun = Pod.GetSystemByIndex( 0 );
        // The first module type that is not a reactor and has a positive PowerMultiplier goes into
        // the gun's slot 0, so the pod is sure to draw some power.
        Gun.Modules[0] = SystemModule.CreateNewOnServerOnly( SystemModuleTypeData.List.Find( Type => Type.Category != SystemModuleCategory.Reactor && Type.PowerMultiplier > 0 ).Type,
            SystemModuleRarity.Common, 1, new MersenneTwister( 1 ) );
        // The module is linked to the gun so that the pod's power total includes it.
        Gun.Modules[0].SetParentSystem( Gun );
        // The draw is read before the conduct is enabled. If it were 4, the assertion would expect
        // 12 afterwards.
        int Drawn = Pod.GetPowerConsumed();
        World.Instance.EnabledConducts.Add( ConductType.TriplePowerCost );
        Assert.True( Drawn > 0 );
        Assert.Equal( 3 * Drawn, Pod.GetPowerConsumed() );
    }

    [Fact]
    public void UnderAutoWaitTheExoWaitsByItselfWhileNoOrderComes()
    {
        World.Instance.EnabledConducts.Add( ConductType.AutoWait );
        Wait();
        // A single Wait order leads to more than one action, because the exo keeps waiting on its
        // own under AutoWait.
        Assert.True( exo.GetMutable( false ).NumberOfActionsTaken > 1 );
    }
}
