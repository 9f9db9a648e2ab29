/*
 * Checks the static map and music tables for consistency. Each test calls Initialize on every
 * table it reads. The table tests walk an enum from None + 1 to Length, indexing Lookup by the
 * enum's int value. The music test instead steps Game.Instance.UpdateStreaming and records what
 * plays.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class TablesMapTests
{
    [Fact]
    public void EachCityMapNodeTypeWithAMissionNamesAMapTypeThatExists()
    {
        MissionMapTypeData.Initialize();
        WorldMapTileTypeData.Initialize();
        CityMapNodeTypeData.Initialize();
        for ( CityMapNodeType Type = CityMapNodeType.None + 1; Type < CityMapNodeType.Length; Type++ )
        {
            CityMapNodeTypeData Data = CityMapNodeTypeData.Lookup[(int)Type];
            // A MissionMapType of None is skipped, so only references that are set get checked.
            if ( Data.MissionMapType != MissionMapType.None )
                Assert.NotNull( MissionMapTypeData.Lookup[(int)Data.MissionMapType] );
            if ( Data.PartsRewardBasedOnRemainingNumberOfTile != WorldMapTileType.None )
                Assert.NotNull( WorldMapTileTypeData.Lookup[(int)Data.PartsRewardBasedOnRemainingNumberOfTile] );
        }
        // The final battle must be playable.
        Assert.NotEqual( MissionMapType.None, CityMapNodeTypeData.Lookup[(int)CityMapNodeType.HomeCommandDefense].MissionMapType );
    }

    [Fact]
    public void EveryTileTypeHasDataAndSeedsItsWholeFootprint()
    {
        WorldMapTileTypeData.Initialize();
        for ( WorldMapTileType Type = WorldMapTileType.None + 1; Type < WorldMapTileType.Length; Type++ )
        {
            WorldMapTileTypeData Data = WorldMapTileTypeData.Lookup[(int)Type];
            // A fresh 4 by 4 map for each type, so cells seeded for an earlier type cannot carry
            // over.
            MissionMapDefinition Map = MissionMapDefinition.Create( MapModel.Create( ZenmevelRectangle.Create( 0, 0, 4, 4 ) ), 4, 4, 0, WorldMapTileType.Wall );
            // Seeding at (1,1) leaves cells up to (3,3) inside the map, which is room for
            // footprints up to 3 by 3.
            Map.SeedMultiTile( -1, ZenmevelPoint.Create( 1, 1 ), Type );
            for ( int y = 0; y < Data.MultiTileHeight; y++ )
                for ( int x = 0; x < Data.MultiTileWidth; x++ )
                {
                    MissionMapDefinitionCell Cell = Map.GetCellAtPoint( 1 + x, 1 + y );
                    Assert.Equal( Type, Cell.TileType );
                    // Each cell points back to the seed cell: in a 2 by 2 footprint the cell at
                    // (2,2) has x = 1, y = 1 and offset (-1,-1), which leads back to (1,1).
                    Assert.Equal( ZenmevelPoint.Create( -x, -y ), Cell.ParentTileOffset );
                }
        }
    }

    [Fact]
    public void MusicShufflePlaysEveryTrackOnceBeforeRepeating()
    {
        // Gives the shared game settings only when no earlier test has done so.
        if ( Game.Instance.GameSettings == null )
            Game.Instance.GameSettings = new GameSettings();
        MusicTypeData.Initialize();
        MusicTypeData Menu = MusicTypeData.Lookup[(int)MusicType.MainMenu];
        // Starts with an empty working list, which must be empty again after one full round.
        Menu.MusicListWorking.Clear();
        List<string> Played = new List<string>();
        // The stand-in audio has no clips, so each track ends at once and every frame takes the next.
        for ( int i = 0; i < Menu.MusicListFull.Count; i++ )
        {
            Game.Instance.UpdateStreaming();
            Played.Add( Game.Instance.currentMusic.PartialFilename );
        }
        // Sorting both lists compares them as multisets, so they are equal only if each track
        // played exactly once, in any order.
        Assert.Equal( Menu.MusicListFull.OrderBy( s => s ), Played.OrderBy( s => s ) );
        Assert.Empty( Menu.MusicListWorking );
    }
}
