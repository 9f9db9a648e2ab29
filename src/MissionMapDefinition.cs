/*
 * Holds a mission map as a grid of cells indexed [y][x], plus the room model it was built from and
 * the city map node it came from. Instances come from Create, which fills every cell with a
 * default tile, or from DeserializeFrom, which reads back exactly what SerializeTo wrote. The
 * SetTileAtPoint overloads, SetAllTilesInRectangle and SeedMultiTile funnel through
 * GetCellAtPoint, so any point off the grid is ignored instead of throwing. The neighbor lookups
 * step one cell in a compass direction, with north as Y minus one.
 */
using System;
using System.Collections.Generic;

public class MissionMapDefinition
{
    /// <summary>
    /// Jagged array of rows; every row gets the same Width in both constructors, which GetWidth
    /// relies on when it reads only row 0.
    /// </summary>
    private readonly MissionMapDefinitionCell[][] Cells;

    public MapModel Model = null;

    /// <summary>
    /// Stays -1 unless Create or DeserializeFrom assigns it.
    /// </summary>
    public int FromCityMapNodeID = -1;


    /// <summary>
    /// Allocates empty rows only; every slot stays null until DeserializeFrom fills it.
    /// </summary>
    private MissionMapDefinition( int Width, int Height )
    {
        Cells = new MissionMapDefinitionCell[Height][];
        for ( int y = 0; y < Cells.Length; y++ )
        {
            Cells[y] = new MissionMapDefinitionCell[Width];
        }
    }
    /// <summary>
    /// Keys are handed out row by row, so on a grid 3 wide the cell at x=1, y=2 gets key 2*3+1 = 7;
    /// each cell starts with room index -1.
    /// </summary>
    private MissionMapDefinition( int Width, int Height, WorldMapTileType DefaultTileType )
    {
        //set defaults on things
        Cells = new MissionMapDefinitionCell[Height][];
        int i = 0;
        for ( int y = 0; y < Cells.Length; y++ )
        {
            Cells[y] = new MissionMapDefinitionCell[Width];
            for ( int x = 0; x < Cells[y].Length; x++ )
            {
                Cells[y][x] = MissionMapDefinitionCell.Create( -1, i++, x, y );
                Cells[y][x].TileType = DefaultTileType;
            }
        }
    }
    /// <summary>
    /// Cells get DefaultTileType here; rooms, entities and tile offsets are written afterwards
    /// through the setters.
    /// </summary>
    public static MissionMapDefinition Create( MapModel Model, int Width, int Height, int FromCityMapNodeID, WorldMapTileType DefaultTileType )
    {
        MissionMapDefinition Result = new MissionMapDefinition( Width, Height, DefaultTileType );
        Result.Model = Model;
        Result.FromCityMapNodeID = FromCityMapNodeID;
        return Result;
    }

    /// <summary>
    /// Writes height, then width, then the cells row by row, then the model and the node ID;
    /// DeserializeFrom reads in this exact order, so both methods must change together.
    /// </summary>
    public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork )
    {
        Buffer.AddItem( Cells.Length );
        // With zero rows there is no row 0 to measure, so a width of 0 is written to keep the
        // two-int header.
        if ( Cells.Length > 0 )
            Buffer.AddItem( Cells[0].Length );
        else
            Buffer.AddItem( 0 );
        for ( int y = 0; y < Cells.Length; y++ )
        {
            MissionMapDefinitionCell[] Row = Cells[y];
            for ( int x = 0; x < Row.Length; x++ )
            {
                Row[x].SerializeTo( Buffer, IsForSendingOverNetwork );
            }
        }
        // Model has no null check here, so it must be assigned before serializing.
        Model.SerializeTo( Buffer, IsForSendingOverNetwork );
        Buffer.AddItem( FromCityMapNodeID );
    }

    public static MissionMapDefinition DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion )
    {
        int Height = InputBuffer.ReadInt32();
        int Width = InputBuffer.ReadInt32();
        // Builds the grid without default cells because every slot is overwritten by the cell read
        // from the buffer.
        MissionMapDefinition Result = new MissionMapDefinition( Width, Height );
        for ( int y = 0; y < Result.Cells.Length; y++ )
        {
            for ( int x = 0; x < Result.Cells[y].Length; x++ )
                Result.Cells[y][x] = MissionMapDefinitionCell.DeserializeFrom( InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion );
        }
        Result.Model = MapModel.DeserializeFrom( InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion );
        Result.FromCityMapNodeID = InputBuffer.ReadInt32();
        return Result;
    }

    /// <summary>
    /// A null list yields None instead of a random pick; otherwise the index is drawn from 0 up to
    /// Count.
    /// </summary>
    private WorldMapTileType Helper_GetRandomTileTypeFrom( List<WorldMapTileType> TileType, MersenneTwister Random )
    {
        if ( TileType == null )
            return WorldMapTileType.None;
        return TileType[Random.Next( 0, TileType.Count )];
    }

    private GameEntityType Helper_GetRandomEntityTypeFrom( List<GameEntityType> EntityType, MersenneTwister Random )
    {
        if ( EntityType == null )
            return GameEntityType.None;
        return EntityType[Random.Next( 0, EntityType.Count )];
    }

    /// <summary>
    /// Adds each offset from the shared adjacency list to the point and returns true at the first
    /// neighbor that lies on the grid and has a tile type other than None.
    /// </summary>
    private bool Helper_GetDoesPointHaveNonBlankNeighbor( ZenmevelPoint targetPoint )
    {
        for ( int i = 0; i < Configuration.FourCardinalAdjacencyArrays[1].Count; i++ )
        {
            ZenmevelPoint adjacency = Configuration.FourCardinalAdjacencyArrays[1][i];
            ZenmevelPoint adjPoint = targetPoint;
            adjPoint.X += adjacency.X;
            adjPoint.Y += adjacency.Y;
            //only do cells that actually exist on the map
            if ( !Helper_GetIsTileNonBlank(adjPoint) )
                continue;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Off-grid points count as blank, so edge cells never fail on missing neighbors.
    /// </summary>
    private bool Helper_GetIsTileNonBlank( ZenmevelPoint Point )
    {
        MissionMapDefinitionCell cell = GetCellAtPoint( Point );
        if ( cell == null ) return false;
        WorldMapTileType checkTileType = cell.TileType;
        if ( checkTileType == WorldMapTileType.None ) return false;
        return true;
    }

    /// <summary>
    /// Reuses the cell's current room index, so only the tile type changes and the parent offset
    /// resets to zero.
    /// </summary>
    public void SetTileAtPoint( ZenmevelPoint TargetPoint, WorldMapTileType TileType )
    {
        MissionMapDefinitionCell cell = GetCellAtPoint( TargetPoint );
        if ( cell != null)
        {
            this.SetTileAtPoint( cell.ModelRoomIndex, TargetPoint, TileType, false );
        }
        else ZenmevelDebugging.ZenmevelDebugLogSingleLine( "Null point at " + TargetPoint + " for " + TileType, Verbosity.Displayed );
    }

    /// <summary>
    /// Unlike the overloads that take a room index, these coordinate overloads log a line when the
    /// point is off the grid.
    /// </summary>
    public void SetTileAtPoint( int X, int Y, WorldMapTileType TileType )
    {
        ZenmevelPoint Point = ZenmevelPoint.Create( X, Y );
        MissionMapDefinitionCell cell = GetCellAtPoint( Point );
        if ( cell != null )
        {
            this.SetTileAtPoint( cell.ModelRoomIndex, Point, TileType, true );
        }
        else ZenmevelDebugging.ZenmevelDebugLogSingleLine( "Null point at " + Point + " for " + TileType, Verbosity.Displayed );
    }

    public void SetTileAtPoint( int X, int Y, WorldMapTileType TileType, ZenmevelPoint ParentTileOffset )
    {
        ZenmevelPoint Point = ZenmevelPoint.Create( X, Y );
        MissionMapDefinitionCell cell = GetCellAtPoint( Point );
        if ( cell != null )
        {
            this.SetTileAtPoint( cell.ModelRoomIndex, Point, TileType, true, ParentTileOffset );
        }
        else ZenmevelDebugging.ZenmevelDebugLogSingleLine( "Null point at " + Point + " for " + TileType, Verbosity.Displayed );
    }

    /// <summary>
    /// Resets ParentTileOffset to zero, which marks the cell as standing alone instead of being
    /// part of a multi-tile piece.
    /// </summary>
    public void SetTileAtPoint( int ModelRoomIndex, ZenmevelPoint TargetPoint, WorldMapTileType TileType, bool Alert )
    {
        MissionMapDefinitionCell cell = GetCellAtPoint( TargetPoint );
        if ( cell == null ) return;
        cell.TileType = TileType;
        cell.ParentTileOffset = ZenmevelPoint.ZeroZeroPoint;
        cell.ModelRoomIndex = ModelRoomIndex;
    }

    public void SetTileAtPoint( int ModelRoomIndex, ZenmevelPoint TargetPoint, WorldMapTileType TileType, bool Alert, ZenmevelPoint ParentTileOffset )
    {
        MissionMapDefinitionCell cell = GetCellAtPoint( TargetPoint );
        if ( cell == null ) return;
        cell.TileType = TileType;
        cell.ParentTileOffset = ParentTileOffset;
        cell.ModelRoomIndex = ModelRoomIndex;
    }

    public void SetTileAtPoint( int ModelRoomIndex, ZenmevelPoint TargetPoint, WorldMapTileType TileType, ZenmevelPoint ParentTileOffset )
    {
        MissionMapDefinitionCell cell = GetCellAtPoint( TargetPoint );
        if ( cell == null ) return;
        cell.TileType = TileType;
        cell.ParentTileOffset = ParentTileOffset;
        cell.ModelRoomIndex = ModelRoomIndex;
    }

    /// <summary>
    /// Changes only the entity; tile type, room and offset stay as they were.
    /// </summary>
    public void SetTileEntityAtPoint( ZenmevelPoint TargetPoint, GameEntityType EntityType )
    {
        MissionMapDefinitionCell cell = GetCellAtPoint( TargetPoint );
        if ( cell == null ) return;
        cell.EntityType = EntityType;
    }

    public void SetTileAtPoint( int ModelRoomIndex, ZenmevelPoint TargetPoint, WorldMapTileType TileType, GameEntityType EntityType )
    {
        MissionMapDefinitionCell cell = GetCellAtPoint( TargetPoint );
        if ( cell == null ) return;
        cell.EntityType = EntityType;
        cell.TileType = TileType;
        cell.ParentTileOffset = ZenmevelPoint.ZeroZeroPoint;
        cell.ModelRoomIndex = ModelRoomIndex;
    }

    /// <summary>
    /// Left and Top are included and Right and Bottom are not, so a rectangle from (2,3) to (4,5)
    /// sets the four cells (2,3), (2,4), (3,3) and (3,4).
    /// </summary>
    public void SetAllTilesInRectangle( int ModelRoomIndex, ZenmevelRectangle Rect, WorldMapTileType TileType )
    {
        for ( int x = Rect.Left; x < Rect.Right; x++ )
        {
            for ( int y = Rect.Top; y < Rect.Bottom; y++ )
                SetTileAtPoint( ModelRoomIndex, ZenmevelPoint.Create( x, y ), TileType, false );
        }
    }

    public MissionMapDefinitionCell GetCellAtPoint( ZenmevelPoint TargetPoint )
    {
        return GetCellAtPoint( TargetPoint.X, TargetPoint.Y );
    }

    /// <summary>
    /// Checks the row bounds before indexing the row and then the column bounds, returning null for
    /// anything outside the grid.
    /// </summary>
    public MissionMapDefinitionCell GetCellAtPoint( int X, int Y )
    {
        if ( Y < 0 || Y >= Cells.Length ) return null;
        MissionMapDefinitionCell[] Row = Cells[Y];
        if ( X < 0 || X >= Row.Length ) return null;

        return Row[X];
    }

    public int GetWidth()
    {
        if ( Cells.Length > 0 )
            return Cells[0].Length;
        return 0;
    }

    public int GetHeight()
    {
        return Cells.Length;
    }

    /// <summary>
    /// Index 0 is north (Y-1), 1 east (X+1), 2 south (Y+1), 3 west (X-1); any other index returns
    /// null.
    /// </summary>
    public MissionMapDefinitionCell GetNeighborByPsuedoAdjacencyIndex( MissionMapDefinitionCell Node, int NeighborIndex )
    {
        ZenmevelPoint test = Node.Coordinates;
        switch ( NeighborIndex )
        {
            case 0: test.Y -= 1; break;
            case 1: test.X += 1; break;
            case 2: test.Y += 1; break;
            case 3: test.X -= 1; break;
            default: return null;
        }
        return this.GetCellAtPoint( test );
    }

    public MissionMapDefinitionCell GetNeighborByCardinal( MissionMapDefinitionCell Node, FourDirection primaryCardinal )
    {
        ZenmevelPoint test = Node.Coordinates;
        switch ( primaryCardinal )
        {
            case FourDirection.North: test.Y -= 1; break;
            case FourDirection.East: test.X += 1; break;
            case FourDirection.South: test.Y += 1; break;
            case FourDirection.West: test.X -= 1; break;
            default: return null;
        }
        return this.GetCellAtPoint( test );
    }

    /// <summary>
    /// Two directions on the same axis give no diagonal and return null; North plus East from (5,5)
    /// lands on (6,4).
    /// </summary>
    public MissionMapDefinitionCell GetNeighborsNeighborByOrdinalBetweenTwoCardinals( MissionMapDefinitionCell Node, FourDirection primaryCardinal, FourDirection secondaryCardinal )
    {
        if ( primaryCardinal == FourDirection.North || primaryCardinal == FourDirection.South )
            if ( secondaryCardinal == FourDirection.North || secondaryCardinal == FourDirection.South )
                return null;
        if ( primaryCardinal == FourDirection.East || primaryCardinal == FourDirection.West )
            if ( secondaryCardinal == FourDirection.East || secondaryCardinal == FourDirection.West )
                return null;
        ZenmevelPoint test = Node.Coordinates;
        switch ( primaryCardinal )
        {
            case FourDirection.North: test.Y -= 1; break;
            case FourDirection.East: test.X += 1; break;
            case FourDirection.South: test.Y += 1; break;
            case FourDirection.West: test.X -= 1; break;
            default: return null;
        }
        switch ( secondaryCardinal )
        {
            case FourDirection.North: test.Y -= 1; break;
            case FourDirection.East: test.X += 1; break;
            case FourDirection.South: test.Y += 1; break;
            case FourDirection.West: test.X -= 1; break;
            default: return null;
        }
        return this.GetCellAtPoint( test );
    }

    /// <summary>
    /// Each offset in the tile type's data marks one cell, and that cell stores the negated offset,
    /// so cell plus ParentTileOffset points back to TopLeftPoint: offset (1,2) from (4,4) sets
    /// (5,6) with parent offset (-1,-2). The anchor cell itself is written only if the offset list
    /// contains (0,0).
    /// </summary>
    public void SeedMultiTile( int ModelRoomIndex, ZenmevelPoint TopLeftPoint, WorldMapTileType TileType )
    {
        WorldMapTileTypeData multiTileData = WorldMapTileTypeData.Lookup[(int)TileType];
        for ( int i = 0; i < multiTileData.OffsetsToPlaceOtherPartsOfMultiTilePiece.Count; i++ )
        {
            ZenmevelPoint relativeTile = multiTileData.OffsetsToPlaceOtherPartsOfMultiTilePiece[i];
            ZenmevelPoint workPoint = ZenmevelPoint.Create( TopLeftPoint.X + relativeTile.X, TopLeftPoint.Y + relativeTile.Y );
            this.SetTileAtPoint( ModelRoomIndex, workPoint, TileType, ZenmevelPoint.Create( -relativeTile.X, -relativeTile.Y ) );
        }
    }

    /// <summary>
    /// Returns null for -1, the room index cells start with, and for any index past the model's
    /// room list.
    /// </summary>
    public MapModelRoom GetModelRoomByIndex( int Index )
    {
        if ( Index < 0 || Index >= Model.Rooms.Count ) return null;
        return Model.Rooms[Index];
    }

}
