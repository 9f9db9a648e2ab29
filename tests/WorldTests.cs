/*
 * Checks that tiles made by CreateBrandNew can be found by their coordinates and by their key, and
 * that only the floor is listed as in play. It also checks that a second tile at the same spot
 * throws, and that clearing the mission's level data forgets every tile.
 */
using System;
using Xunit;

public class WorldTests
{
    [Fact]
    public void MapTilesAreFoundByLocationAndKeyUntilTheMissionIsCleared()
    {
        WorldMapTileTypeData.Initialize();
        // The world is cleared first, so the list checks see only the two tiles made here.
        World.Instance.ClearAllState();
        WorldMapTile Floor = WorldMapTile.CreateBrandNew( WorldMapTileType.Floor, 3, -2, ZenmevelPoint.Create( 0, 0 ), FactionOwnership.None, null );
        WorldMapTile Wall = WorldMapTile.CreateBrandNew( WorldMapTileType.Wall, 4, -2, ZenmevelPoint.Create( 0, 0 ), FactionOwnership.None, null );

        Assert.Same( Floor, World.Instance.FindMapTileAtWorldMapLocationInWorldMapCoordinates( ZenmevelPoint.Create( 3, -2 ) ) );
        // The same numbers swapped, as column −2 and row 3, match no tile, so the lookup is not
        // symmetric.
        Assert.Null( World.Instance.FindMapTileAtWorldMapLocationInWorldMapCoordinates( -2, 3 ) );
        Assert.Same( Wall, World.Instance.FindMapTileByPrimaryKeyID( Wall.MapTilePrimaryKeyID ) );
        Assert.Equal( new[] { Floor }, World.Instance.AllMapTilesInPlay );
        // Assert.Throws demands exactly Exception, not a subclass, when a second tile is made at
        // 3, −2.
        Assert.Throws<Exception>( () => WorldMapTile.CreateBrandNew( WorldMapTileType.Floor, 3, -2, ZenmevelPoint.Create( 0, 0 ), FactionOwnership.None, null ) );

        World.Instance.ClearAllMissionLevelData();
        Assert.Null( World.Instance.FindMapTileAtWorldMapLocationInWorldMapCoordinates( 3, -2 ) );
        Assert.Null( World.Instance.FindMapTileByPrimaryKeyID( Floor.MapTilePrimaryKeyID ) );
        Assert.Empty( World.Instance.AllMapTilesAbsolutelyEverything );
    }
}
