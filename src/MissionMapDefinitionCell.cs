using System;

/// <summary>
/// One map square, carrying tile, placed entity, room link and per-call pathfinding scratch state.
/// </summary>
public class MissionMapDefinitionCell
{
    public int PrimaryKeyWithinMapDefinition;
    public ZenmevelPoint Coordinates;
    public WorldMapTileType TileType
    {
        get
        {
            return tileType;
        }
        set
        {
            if ( DebugTileTypeSets )
                ZenmevelDebugging.ZenmevelDebugLog( tileType + " -> " + value + "  " + Coordinates, Verbosity.Displayed );
            tileType = value;
        }
    }
    public ZenmevelPoint ParentTileOffset = ZenmevelPoint.ZeroZeroPoint;
    public GameEntityType EntityType = GameEntityType.None;
    public int ModelRoomIndex = -1;
    public bool DebugTileTypeSets = false;


    public WorldMapTileType tileType = WorldMapTileType.None;

    public int TempPathfinding_CumulativeCost = 0;
    public MissionMapDefinitionCell TempPathfinding_ParentTile = null;
    //PERF this could be a bit of a memory hog, but for now it's an easy way to make sure that we don't have to wipe out the mission per-tile pathfinding stuff after every step
    public int TempPathfinding_PathfindingCall = 0;
    public bool TempPathfinding_InOpenList = false;
    public bool TempPathfinding_InClosedList = false;

    private MissionMapDefinitionCell()
    {
        // used only internally.
    }
    public static MissionMapDefinitionCell Create( int ModelRoomIndex, int PrimaryKeyWithinMapDefinition, int X, int Y )
    {
        MissionMapDefinitionCell Result = new MissionMapDefinitionCell();
        Result.PrimaryKeyWithinMapDefinition = PrimaryKeyWithinMapDefinition;
        Result.Coordinates.X = X;
        Result.Coordinates.Y = Y;
        Result.ModelRoomIndex = ModelRoomIndex;
        return Result;
    }

    /// <summary>
    /// Tile type, entity and parent offset follow key, coordinates and room index; data older than
    /// MissionMapCellsKeepTheirContents lacks them, and they come back as defaults.
    /// </summary>
    public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork )
    {
        Buffer.AddItem( PrimaryKeyWithinMapDefinition );
        Buffer.AddItem( Coordinates.X );
        Buffer.AddItem( Coordinates.Y );
        Buffer.AddItem( ModelRoomIndex );
        Buffer.AddItem( (int)TileType );
        Buffer.AddItem( (int)EntityType );
        Buffer.AddItem( ParentTileOffset.X );
        Buffer.AddItem( ParentTileOffset.Y );
    }

    public static MissionMapDefinitionCell DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion )
    {
        int PrimaryKeyWithinMapDefinition = InputBuffer.ReadInt32();
        int X = InputBuffer.ReadInt32();
        int Y = InputBuffer.ReadInt32();
        int ModelRoomIndex = InputBuffer.ReadInt32();

        MissionMapDefinitionCell Result = Create( ModelRoomIndex, PrimaryKeyWithinMapDefinition, X, Y );
        if ( DeserializingWorldVersion >= WorldSerializationVersion.MissionMapCellsKeepTheirContents )
        {
            Result.TileType = (WorldMapTileType)InputBuffer.ReadInt32();
            Result.EntityType = (GameEntityType)InputBuffer.ReadInt32();
            Result.ParentTileOffset = ZenmevelPoint.Create( InputBuffer.ReadInt32(), InputBuffer.ReadInt32() );
        }
        return Result;
    }
}
