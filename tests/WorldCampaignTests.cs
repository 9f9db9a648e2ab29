/*
 * Tests campaign start, a full save and load, the ironman autosave and trial expiry, all through
 * TestGame's helpers. The constructor records what TestGame.Prepare returns, and Dispose hands it
 * to TestGame.Clear, so each test starts the game on the same footing. Start begins a Medium
 * campaign with the first three basic chassis and the AutoWait conduct. SerializedWorld renders
 * the world's metadata as text, so a save and load can be compared string against string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

public class WorldCampaignTests : IDisposable
{
    private readonly RunStatus statusBefore;

    public WorldCampaignTests()
    {
        this.statusBefore = TestGame.Prepare();
    }

    /// <summary>Leaves no campaign, profile or queued fade behind for the tests that start the game.</summary>
    public void Dispose()
    {
        TestGame.Clear( this.statusBefore );
    }

    private static void Start( bool IsIronman, string AutosaveName )
    {
        List<GameEntityTypeData> Exos = GameEntityTypeData.ExoList_Basic;
        // Only three chassis are given for four pod slots, which leaves the last pod empty, as the
        // first test checks.
        TestGame.StartCampaign( GeneralDifficulty.Medium, Exos[0].Type, Exos[1].Type, Exos[2].Type, new List<ConductType> { ConductType.AutoWait }, IsIronman, AutosaveName );
    }

    private static string SerializedWorld()
    {
        // ToString runs inside the using block, so the text is read before the temporary buffer is
        // released.
        using ( ZenmevelSerializationBuffer Buffer = ZenmevelSerializationBuffer.AcquireTemporaryBuffer() )
        {
            World.Instance.SerializeWorldMetadataTo( Buffer, false );
            return Buffer.ToString();
        }
    }

    [Fact]
    public void ANewCampaignHasItsCityMapFourPodsAndTheLocalAccount()
    {
        Start( false, "" );
        World W = World.Instance;
        Assert.Equal( RunStatus.Running, Game.Instance.RunStatus );
        Assert.Equal( 4, W.AllExoPods.Count );
        Assert.Equal( GameEntityTypeData.ExoList_Basic[1], W.AllExoPods[1].ChassisTypeData );
        Assert.True( W.AllExoPods[3].IsPermanentlyDead && W.AllExoPods[3].SlotWasEmptyAtTheBeginningOfTheGame );
        Assert.Same( W.FindPlayerAccountByCustomerIDAndUsername( "Tester" ), Game.Instance.LocalPlayerAccount );
        Assert.Equal( W.Difficulty.MaxHQHealth, W.HQHealth );
        // The exo's max health is its base health times the difficulty's multiplier, rounded to
        // the nearest whole number.
        Assert.Equal( UnityEngine.Mathf.RoundToInt( GameEntityTypeData.ExoList_Basic[0].BaseMaxHealth * W.Difficulty.MultiplierForExoHealth ), GameEntityTypeData.ExoList_Basic[0].MaxHealth );
        Assert.Equal( 12, W.PotionConsequencesByPotionIndex.Length );

        CityMapNode HQ = W.AllCityMapNodes.Find( Node => Node.TypeData.Type == CityMapNodeType.HomeCommand );
        Assert.Single( W.AllCityMapNodes, Node => Node.TypeData.IsHQNode );
        // Every node can be reached from the HQ, and the HQ's neighbours are open to a first mission.
        List<CityMapNode> Reached = new List<CityMapNode> { HQ };
        // Reached grows while the loop runs, so r walks every node found so far until no new
        // neighbour turns up. Any node it never reaches leaves the counts unequal.
        for ( int r = 0; r < Reached.Count; r++ )
            for ( int n = 0; n < Reached[r].GetNeighborCount(); n++ )
                if ( !Reached.Contains( Reached[r].GetNeighborByIndex( n ) ) )
                    Reached.Add( Reached[r].GetNeighborByIndex( n ) );
        Assert.Equal( W.AllCityMapNodes.Count, Reached.Count );
        Assert.True( HQ.GetNeighborCount() >= 3 );
        Assert.True( HQ.GetNeighborByIndex( 0 ).GetFogOfWarDistance() <= W.CommanderData.GetEffectiveCityMapDeploymentRange() );
    }

    [Fact]
    public void ASavedCampaignWithItsMissionLoadsBackTheSame()
    {
        Start( false, "" );
        World W = World.Instance;
        // The world is changed after the start (an inventory part, 41 days left, a generated
        // mission, flags and a stealth count) so the round trip has to carry all of it.
        W.InventoryParts.Add( SystemModule.CreateNewOnServerOnly( SystemModuleTypeData.Lookup[1].Type, SystemModuleRarity.Rare, 3, new MersenneTwister( 2 ) ) );
        W.DaysLeft = 41;
        CityMapNode Node = W.AllCityMapNodes.Find( N => N.TypeData.MissionMapType != MissionMapType.None && N.GetFogOfWarDistance() == 1 );
        Assert.True( W.GenerateNewMission( Node.PrimaryKeyID, 7 ) );
        int Units = W.AllGameEntities.Count;
        // This counts tiles with a ParentTile, so the load must rebuild those links and not only
        // the tiles.
        int Pieces = W.AllMapTilesInPlay.FindAll( Tile => Tile.MutableOfficial.ParentTile != null ).Count;
        W.CampaignAchievementData.HasAnyExoEverBeenDestroyed = W.MissionAchievementData.HasUsedStandardWeapon = true;
        W.MissionAchievementData.ExoTypesThatActed.Add( W.AllExoPods[0].ChassisTypeData.Type );
        W.AllExoPods[0].GetEntityInMission().GetMutable().SpentStealthTurns = 1;
        // The text is taken before saving, so it records exactly the state that goes into the
        // file.
        string Saved = SerializedWorld();

        SaveGameWindow.Instance.DoSave( "Slot", false, false );
        // Starting a new campaign before loading means that whatever matches afterwards must have
        // come from the save file.
        Start( false, "" );
        Assert.Contains( "Slot", LoadGameMenu.GetSaveNames() );
        LoadGameMenu.Instance.Load( "Slot" );

        Assert.Equal( Saved, SerializedWorld() );
        Assert.Equal( RunStatus.Running, Game.Instance.RunStatus );
        Assert.Same( W.FindPlayerAccountByCustomerIDAndUsername( "Tester" ), Game.Instance.LocalPlayerAccount );
        Assert.Equal( Units, W.AllGameEntities.Count );
        Assert.Equal( Pieces, W.AllMapTilesInPlay.FindAll( Tile => Tile.MutableOfficial.ParentTile != null ).Count );
        GameEntity Exo = W.GetLocalExoEntity();
        Assert.Same( Exo, W.AllExoPods[0].GetEntityInMission() );
        // The exo's tile must have a neighbour to the north or south after loading, so tile links
        // are restored as well as tiles.
        Assert.NotNull( Exo.GetMutable().CurrentMapTile.MapTileToNorth ?? Exo.GetMutable().CurrentMapTile.MapTileToSouth );
        Assert.NotNull( W.AllExoPods[1].CurrentMissionIncarnationNotOnTheMap );
        Assert.True( W.CampaignAchievementData.HasAnyExoEverBeenDestroyed && W.MissionAchievementData.HasUsedStandardWeapon && Exo.GetMutable().SpentStealthTurns == 1 );
        Assert.Equal( new[] { W.AllExoPods[0].ChassisTypeData.Type }, W.MissionAchievementData.ExoTypesThatActed );
    }

    [Fact]
    public void AnIronmanCampaignSavesToItsAutosaveName()
    {
        string File = SaveGameWindow.GetSaveFolder() + "Iron" + SaveGameWindow.FileExtension;
        Start( true, "Iron" );
        Assert.True( System.IO.File.Exists( File ) );
        // The file written at the start is deleted, so only a new autosave can make it exist
        // again.
        System.IO.File.Delete( File );
        World.Instance.CountPlayTimeAndAutosaveIronman( World.IronmanAutosaveSeconds / 2 );
        Assert.False( System.IO.File.Exists( File ) );
        // Two half-intervals add up to a full one, for example 150 plus 150 of 300 seconds, and
        // only then is the file written again.
        World.Instance.CountPlayTimeAndAutosaveIronman( World.IronmanAutosaveSeconds / 2 );
        Assert.True( System.IO.File.Exists( File ) );
    }

    [Fact]
    public void TheTrialEndsAfterItsCampaignDaysAndOnlyInTrialMode()
    {
        Start( false, "" );
        Game.Instance.IsTrialModeBaseGame = true;
        try
        {
            Assert.False( World.Instance.HasTrialExpiredForThisGame );
            // If CampaignDays were 60 and TrialCampaignDays 10, 51 days left would not yet expire
            // the trial and 50 would.
            World.Instance.DaysLeft = World.CampaignDays - World.TrialCampaignDays + 1;
            Assert.False( World.Instance.HasTrialExpiredForThisGame );
            World.Instance.DaysLeft--;
            Assert.True( World.Instance.HasTrialExpiredForThisGame );
        }
        finally
        {
            // The finally block clears trial mode even when an assertion fails, so it never
            // carries over to other tests.
            Game.Instance.IsTrialModeBaseGame = false;
        }
        // With the same days left, the trial counts as expired only in trial mode.
        Assert.False( World.Instance.HasTrialExpiredForThisGame );
    }
}
