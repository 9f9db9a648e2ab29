/*
 * Checks commander perks and the systems that act on an owner's death, inside the mission that an
 * OrdersTests instance sets up and tears down. Each test picks a commander by swapping
 * World.Instance.CommanderData. It then drives the world through queued ability uses, either with
 * Game.Instance.HandleQueuedAbilityUses or with OrdersTests.Play, and reads back world and entity
 * state. Deaths always go through Kill, which queues a removal order rather than editing health.
 */
using System;
using System.Linq;
using Xunit;

/// <summary>
/// The commanders' perks and the systems that fire on their owner's death, in the mission
/// OrdersTests starts (its exo on the start area, a second exo in reserve).
/// </summary>
public class PerksTests : IDisposable
{
    /// <summary>
    /// xUnit builds a fresh instance for each test, so each test gets its own mission, and Dispose
    /// hands that mission back afterwards.
    /// </summary>
    private readonly OrdersTests mission = new OrdersTests();
    /// <summary>
    /// This one World object is shared by every test in the process; Commander and the tests below
    /// change it in place.
    /// </summary>
    private readonly World W = World.Instance;

    public void Dispose()
    {
        mission.Dispose();
    }

    private void Commander( CommanderType Type )
    {
        // Lookup is indexed by the enum's int value, and every later call that reads
        // W.CommanderData sees the new commander.
        W.CommanderData = CommanderTypeData.Lookup[(int)Type];
    }

    /// <summary>Death as the host makes it official.</summary>
    private static void Kill( GameEntity Entity )
    {
        // The entity's key goes in IntMagnitude and TargetPoint.X is set to 1; the order is then
        // played rather than applied directly.
        QueuedAbilityUse Use = QueuedAbilityUse.Create( AbilityType.RemoveGameEntityFromAI );
        Use.IntMagnitude = Entity.PrimaryKeyID;
        Use.TargetPoint.X = 1;
        OrdersTests.Play( Use );
    }

    [Fact]
    public void EmmasStoreHoldsNoTwoPartsOfOneType()
    {
        Commander( CommanderType.Emma );
        // Emptying the store first makes the restock fill it from nothing, so every part counted
        // below came from this one restock.
        W.BuyableParts.Clear();
        W.QueueRestockOfStore();
        // The restock is only queued, so the queue must be handled before the count is read.
        Game.Instance.HandleQueuedAbilityUses();
        Assert.Equal( 36, W.BuyableParts.Count );
        // A count of distinct part types equal to the part count means no type appears twice among
        // the 36.
        Assert.Equal( 36, W.BuyableParts.Select( Part => Part.TypeData ).Distinct().Count() );
    }

    [Fact]
    public void MegsLootComesOutRarerHalfAgainAsOften()
    {
        Commander( CommanderType.Meg );
        // Seed 1 fixes the draw sequence, so the count below is the same on every run.
        Configuration.PermanentRandom.ReinitializeWithSeed( 1 );
        int Rarer = 0;
        for ( int i = 0; i < 1000; i++ )
        {
            if ( W.GenerateNewRandomLootPart( SystemModuleType.None, CityMapNodeType.None, SystemModuleRarity.Common ).RarityData.Type > SystemModuleRarity.Common )
                Rarer++;
        }
        // 250 to 350 rarer parts out of 1000 draws is a rate of 25% to 35%.
        Assert.InRange( Rarer, 250, 350 );
    }

    [Fact]
    public void ReysExosComeBackOnTheStartAreaWithFullHealthTwiceAMission()
    {
        Commander( CommanderType.Rey );
        GameEntity Exo = mission.exo;
        AIMutableGameEntityData Data = Exo.GetMutable( false );
        // Moves the exo onto the tile mission.Free(3) returns, so each check after a death sees
        // where that death put it.
        mission.Free( 3 ).MutableOfficial.AddEntityToTile( Exo, null );
        for ( int Death = 0; Death < 2; Death++ )
        {
            Kill( Exo );
            Assert.Equal( WorldMapTileType.ExoStart, Data.CurrentMapTile.MutableOfficial.TypeData.TileType );
            Assert.Equal( Data.CalculateMaxHealth(), Data.CalculateCurrentHealth() );
        }
        WorldMapTile Last = Data.CurrentMapTile;
        // Captured before the third death: the reserve exo of the second pod, not yet on the map.
        GameEntity Reserve = W.AllExoPods[1].CurrentMissionIncarnationNotOnTheMap;
        Kill( Exo );
        // The third death comes after the two comebacks are used up: the exo leaves the map and
        // the reserve takes the tile it died on.
        Assert.Null( Data.CurrentMapTile );
        Assert.Same( Reserve, Last.MutableOfficial.EntityOnThisTile );
    }

    [Fact]
    public void ABombBotThatDiesBlastsFoesAndFriendsAroundIt()
    {
        // The bomb goes on mission.Free(1) and the robot is moved to mission.Free(2); both the exo
        // and the robot of the bomb's own side must be hit.
        GameEntity Bomb = GameEntity.CreateNewOnServerOnly( GameEntityType.BombBot, mission.Free( 1 ), FactionOwnership.RobotArmy, -1, false, new MersenneTwister( 1 ) );
        W.AllGameEntities.Add( Bomb );
        mission.Free( 2 ).MutableOfficial.AddEntityToTile( mission.robot, null );
        AIMutableGameEntityData Exo = mission.exo.GetMutable( false ), Robot = mission.robot.GetMutable( false );
        // Max health is raised by 100000 on both targets so the blast leaves them standing and
        // their HealthLost can still be read.
        Exo.AddMissionEffect( ModuleEffectType.IncreaseMaxHealth, 100000 );
        Robot.AddMissionEffect( ModuleEffectType.IncreaseMaxHealth, 100000 );
        Kill( Bomb );
        Assert.True( Exo.HealthLost > 0 );
        Assert.True( Robot.HealthLost > 0 );
    }
}
