/// <summary>
/// Building a mission's map and units from a city-map node.
/// </summary>
public partial class World
{
    /// <summary>
    /// Builds the node's map and its robots from Seed alone (the same seed gives the same
    /// mission). Every live pod gets its exo: the first stands on the start, the others wait off the
    /// map until the player switches to them. False when no mission could be built.
    /// </summary>
    public bool GenerateNewMission( int CityMapNodeID, int Seed )
    {
        CityMapNode Node = this.FindCityMapNodeByID( CityMapNodeID );
        if ( Node == null || Node.TypeData.MissionMapType == MissionMapType.None )
            return false;
        this.MissionFromCityMapNodeID = CityMapNodeID;
        this.MapRandomSeed = Seed;
        MersenneTwister Random = new MersenneTwister( Seed );
        MissionMapDefinition Map = MissionMapTypeData.Lookup[(int)Node.TypeData.MissionMapType].GenerateMapDefinition( Node, Random );
        this.CurrentMissionMapDefinition = Map;

        WorldMapTile StartTile = null;
        for ( int y = 0; y < Map.GetHeight(); y++ )
        {
            for ( int x = 0; x < Map.GetWidth(); x++ )
            {
                MissionMapDefinitionCell Cell = Map.GetCellAtPoint( x, y );
                WorldMapTile Tile = WorldMapTile.CreateBrandNew( Cell.TileType, x, y, Cell.ParentTileOffset,
                    WorldMapTileTypeData.Lookup[(int)Cell.TileType].FactionOwnershipOverride, null );
                if ( Cell.EntityType != GameEntityType.None )
                    this.AllGameEntities.Add( GameEntity.CreateNewOnServerOnly( Cell.EntityType, Tile, FactionOwnership.RobotArmy, -1, false, Random ) );
                if ( StartTile == null && Cell.TileType == WorldMapTileType.ExoStart )
                    StartTile = Tile;
            }
        }
        this.CalculateAdjacencyAndParentTilesOfAllMapTiles();

        for ( int i = 0; i < this.AllExoPods.Count; i++ )
        {
            ExoPod Pod = this.AllExoPods[i];
            if ( Pod.IsPermanentlyDead )
                continue;
            GameEntity Exo = GameEntity.CreateNewOnServerOnly( Pod.ChassisTypeData.Type, StartTile, FactionOwnership.PlayerSquad, Pod.PrimaryKeyID, false, Random );
            // Under the conduct that replenishes only on a loss, the exo keeps the shields it ended the last mission with.
            if ( Pod.ShieldsAtEndOfLastMission != -1 )
                Exo.GetMutable().HealthLost = Exo.GetMutable().CalculateMaxHealth() - Pod.ShieldsAtEndOfLastMission;
            if ( StartTile == null )
                Pod.CurrentMissionIncarnationNotOnTheMap = Exo;
            else
                this.AllGameEntities.Add( Exo );
            StartTile = null; // only the first exo lands
        }
        this.UpdateFogOfWar();
        return true;
    }

    /// <summary>
    /// Links every mission tile to its four neighbours, and each part of a multi-tile piece to the
    /// tile at its parent offset (the top-left part, which keeps none).
    /// </summary>
    public void CalculateAdjacencyAndParentTilesOfAllMapTiles()
    {
        for ( int i = 0; i < this.AllMapTilesAbsolutelyEverything.Count; i++ )
        {
            WorldMapTile Tile = this.AllMapTilesAbsolutelyEverything[i];
            Tile.CalculateAdjacentMapTilesOnceOnly();
            ZenmevelPoint Offset = Tile.MutableOfficial.ParentTileOffset;
            if ( Offset != ZenmevelPoint.ZeroZeroPoint )
                Tile.MutableOfficial.ParentTile = this.FindMapTileAtWorldMapLocationInWorldMapCoordinates( Tile.WorldMapCoordinateCol + Offset.X, Tile.WorldMapCoordinateRow + Offset.Y );
        }
    }
}
