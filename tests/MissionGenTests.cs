/*
 * Generates every kind of mission the city map offers and checks that each map is sound: the exo
 * starts on the start tile, every robot stands on a bot spot the exo can walk to, each objective
 * is whole and reachable, and generation repeats exactly for a seed. The constructor sets up a
 * medium-difficulty world with two exo pods and the final battle's bosses, so the first pod takes
 * the map and the second waits in reserve. Generate checks one mission and returns a text
 * description of its tiles built by Describe, which is also compared after the mission's data is
 * serialized and read back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

public class MissionGenTests : IDisposable
{
    private readonly RunStatus statusBefore;
    private readonly string userFolder;

    public MissionGenTests()
    {
        // Prepare's return value is kept so that Dispose can restore the run status.
        this.statusBefore = TestGame.Prepare();
        this.userFolder = Configuration.GetLocalApplicationDataFolder();
        World.Instance.ClearAllState();
        World.Instance.Difficulty = GeneralDifficultyData.Lookup[(int)GeneralDifficulty.Medium];
        World.Instance.DaysLeft = 30;
        ExoPod.CreateNewOnServerOnly( GameEntityTypeData.ExoList_Basic[0].Type );
        ExoPod.CreateNewOnServerOnly( GameEntityTypeData.ExoList_Basic[1].Type );
        World.Instance.AddBossesToFinalBattle(); //as a new campaign has it: what the assassinations hunt
    }

    public void Dispose()
    {
        TestGame.Clear( this.statusBefore );
    }

    [Fact]
    public void EachMissionIsOneConnectedMapWithItsObjectivesRobotsOnBotSpotsAndTheExoOnTheStart()
    {
        // Every node type from just past None to just before Length, skipping those with no
        // mission map.
        for ( CityMapNodeType Type = CityMapNodeType.None + 1; Type < CityMapNodeType.Length; Type++ )
        {
            if ( CityMapNodeTypeData.Lookup[(int)Type].MissionMapType == MissionMapType.None )
                continue;
            CityMapNode Node = CityMapNode.CreateNewOnServerOnly( Type, ZenmevelPoint.Create( 0, 0 ) );
            string Mission = Generate( Node, 7 );
            // The same seed must give the same map, and a different seed a different one.
            Assert.Equal( Mission, Generate( Node, 7 ) );
            Assert.NotEqual( Mission, Generate( Node, 8 ) );
        }
        // Generating is expected to have logged the robot population to a file in the user data
        // folder.
        Assert.Contains( "= Total Normal Bots: ", File.ReadAllText( this.userFolder + "LogicLog_MissionBotPopulation.txt" ) );
    }

    [Fact]
    public void AFirstDayMissionOnCasualSeedsTheHandPickedNormalRobots()
    {
        // Casual with 50 days left; the assert below expects every robot to come from a fixed
        // first-day list of normal enemies.
        World.Instance.Difficulty = GeneralDifficultyData.Lookup[(int)GeneralDifficulty.Casual];
        World.Instance.DaysLeft = 50;
        Generate( CityMapNode.CreateNewOnServerOnly( CityMapNodeType.Firefight, ZenmevelPoint.Create( 0, 0 ) ), 7 );
        GameEntityType[] FirstDay = { GameEntityType.DumBot, GameEntityType.ThiefBot, GameEntityType.BlasterBot, GameEntityType.EagleBot, GameEntityType.HideBot };
        Assert.All( World.Instance.AllGameEntities.Where( Entity => Entity.TypeData.Category != GameEntityCategory.Exo ),
            Robot => Assert.True( FirstDay.Contains( Robot.TypeData.Type ) && Robot.TypeData.Category == GameEntityCategory.NormalEnemy ) );
    }

    [Fact]
    public void AMapDefinitionKeepsItsCellsAndRoomsInItsSerializedForm()
    {
        CityMapNode Node = CityMapNode.CreateNewOnServerOnly( CityMapNodeType.FuelDepot, ZenmevelPoint.Create( 0, 0 ) );
        MissionMapDefinition Map = MissionMapTypeData.Lookup[(int)MissionMapType.Standard].GenerateMapDefinition( Node, new MersenneTwister( 3 ) );
        MissionMapDefinition Copy;
        using ( ZenmevelSerializationBuffer Buffer = ZenmevelSerializationBuffer.AcquireTemporaryBuffer() )
        {
            Map.SerializeTo( Buffer, false );
            Copy = MissionMapDefinition.DeserializeFrom( ZenmevelDeserializationBuffer.Create( Buffer.ToString() ), false, Configuration.GetCurrentWorldVersion() );
        }
        // Cells are read row by row: with width 10, index 23 is the cell at x 3, y 2. Rooms are
        // described with their links as indices into the room list, so links compare by position,
        // not by object.
        Func<MissionMapDefinition, string> Describe = Definition => string.Join( ";", Enumerable.Range( 0, Definition.GetWidth() * Definition.GetHeight() )
            .Select( i => Definition.GetCellAtPoint( i % Definition.GetWidth(), i / Definition.GetWidth() ) )
            .Select( Cell => $"{Cell.TileType} {Cell.EntityType} {Cell.ParentTileOffset} {Cell.ModelRoomIndex}" ) )
            + string.Join( ";", Definition.Model.Rooms.Select( Room => $"{Room.OriginalRole} {Room.FeatureType} {string.Join( ",", Room.ConnectedRooms.Select( Other => Definition.Model.Rooms.IndexOf( Other ) ) )}" ) );
        // A fuel depot feature must be present, so the round trip is compared on a map that holds
        // more than bare cells.
        Assert.Contains( "LargeFuelDepotTank", Describe( Map ) );
        Assert.Equal( Describe( Map ), Describe( Copy ) );
    }

    /// <summary>Generates the mission, checks it, and describes its tiles and units.</summary>
    private static string Generate( CityMapNode Node, int Seed )
    {
        World World = World.Instance;
        // Mission data is cleared first, because the same world is reused for every call.
        World.ClearAllMissionLevelData();
        Assert.True( World.GenerateNewMission( Node.PrimaryKeyID, Seed ) );
        Assert.Equal( Node.PrimaryKeyID, World.MissionFromCityMapNodeID );
        Assert.False( World.GetIsMissionVictoryConditionSatisfied( IgnoreExoExitType.CompletelyIgnore ) ); //not won the moment it starts
        GameEntity Exo = World.AllExosOnMap.Single();
        WorldMapTile Start = Exo.GetMutable().CurrentMapTile;
        Assert.Equal( WorldMapTileType.ExoStart, Start.MutableOfficial.TypeData.TileType );
        // The first pod's exo is the one on the map; the second pod keeps an incarnation off the
        // map that points back to that pod.
        Assert.Same( Exo, World.AllExoPods[0].GetEntityInMission() );
        Assert.Equal( World.AllExoPods[1].PrimaryKeyID, World.AllExoPods[1].CurrentMissionIncarnationNotOnTheMap.ExoPodID );

        // What the exo can walk to from the start, opening plain doors on the way.
        List<WorldMapTile> Reached = new List<WorldMapTile> { Start };
        // A breadth-first search from the start; an index loop is used because the list grows
        // while it is walked.
        for ( int i = 0; i < Reached.Count; i++ )
        {
            for ( int Direction = 0; Direction < 4; Direction++ )
            {
                WorldMapTile Next = Reached[i].GetAdjacentTileByIndex( Direction );
                // Plain doors count as enterable here, while anything GetCanBeEnteredBy refuses
                // stops the search.
                if ( Next != null && !Reached.Contains( Next ) && Next.GetCanBeEnteredBy( Exo, false, false, false ) )
                    Reached.Add( Next );
            }
        }
        List<GameEntity> Robots = World.AllGameEntities.Where( Entity => Entity != Exo ).ToList();
        Assert.NotEmpty( Robots );
        foreach ( GameEntity Robot in Robots )
        {
            WorldMapTile Tile = Robot.GetMutable().CurrentMapTile;
            Assert.Contains( Tile.MutableOfficial.TypeData.TileType, new[] { WorldMapTileType.BotSpot, WorldMapTileType.BotSpotSpecial } );
            Assert.Contains( Tile, Reached );
        }

        // Each objective piece is whole, and the exo can reach it or stand next to it.
        WorldMapTileType Objective = InteriorGenerator.GetObjectiveTileType( Node.TypeData.MissionVictoryConditionType );
        // Defense-style missions protect a reactor, whatever their victory condition would give.
        if ( InteriorGenerator.GetInteriorStyle( Node.TypeData.Type ) == InteriorGenerationStyle.Mission_Defense )
            Objective = WorldMapTileType.HumanReactor;
        List<WorldMapTile> Pieces = World.AllMapTilesInPlay.Where( Tile => Tile.MutableOfficial.TypeData.TileType == Objective ).ToList();
        // Objectives may span several tiles, with every part but one naming a parent; the
        // parentless tile anchors the piece.
        List<WorldMapTile> Anchors = Pieces.Where( Tile => Tile.MutableOfficial.ParentTile == null ).ToList();
        // No objective means no anchors; cryopods come three to a mission; any other objective
        // appears once.
        Assert.Equal( Objective == WorldMapTileType.None ? 0 : Objective == WorldMapTileType.HumanCryopod ? 3 : 1, Anchors.Count );
        Assert.All( Pieces, Tile => Assert.Contains( Tile.MutableOfficial.ParentTile ?? Tile, Anchors ) );
        foreach ( WorldMapTile Anchor in Anchors )
        {
            List<WorldMapTile> Piece = Pieces.Where( Tile => ( Tile.MutableOfficial.ParentTile ?? Tile ) == Anchor ).ToList();
            // The exo need not stand on the objective: being next to any part of the piece is
            // enough.
            Assert.Contains( Reached, Tile => Piece.Any( Part => Part == Tile || Part.GetIsNeighborTo( Tile ) ) );
        }

        // As Ability.cs starts it, every machine reads the mission back from its serialized form.
        string Mission = Describe();
        using ( ZenmevelSerializationBuffer Buffer = ZenmevelSerializationBuffer.AcquireTemporaryBuffer() )
        {
            // The mission is cleared between writing and reading, so everything Describe sees
            // afterwards must come from the buffer.
            World.SerializeMissionDataTo( Buffer, true );
            World.ClearAllMissionLevelData();
            World.DeserializeMissionDataFrom( ZenmevelDeserializationBuffer.Create( Buffer.ToString() ), Configuration.GetCurrentWorldVersion(), true );
        }
        Assert.Equal( Mission, Describe() );
        // The reserve exo's off-map incarnation must also survive the round trip.
        Assert.NotNull( World.AllExoPods[1].CurrentMissionIncarnationNotOnTheMap );
        return Mission;
    }

    private static string Describe()
    {
        // One entry per tile: its type, the type of the unit on it if any, and a caret when it is
        // part of a larger piece, for example BotSpot:DumBot.
        return string.Join( ";", World.Instance.AllMapTilesAbsolutelyEverything.Select( Tile => Tile.MutableOfficial.TypeData.TileType + ":"
            + ( Tile.MutableOfficial.EntityOnThisTile == null ? "" : Tile.MutableOfficial.EntityOnThisTile.TypeData.Type.ToString() )
            + ( Tile.MutableOfficial.ParentTile == null ? "" : "^" ) ) );
    }
}
