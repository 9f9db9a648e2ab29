using System;
using System.Collections.Generic;

/// <summary>
/// Lays out a mission's rooms, hallways and doors and paints them into a map definition. One room
/// sits in each slot of a grid; a random spanning tree of links between neighbouring slots joins
/// them through doors and hallways, and some of the other links add loops behind locked doors. The
/// node type's style picks the size, the decor and the extras; its victory condition, the
/// objectives.
/// </summary>
public class InteriorGenerator
{
    /// <summary>
    /// Cells per grid slot. A room keeps two cells from its slot's edges, so two facing walls leave
    /// room for a hallway between them.
    /// </summary>
    private const int SLOT_SIZE = 12;

    private MissionMapDefinition map;
    private MersenneTwister random;
    private readonly List<MapModelRoom> slotRooms = new List<MapModelRoom>();
    private ZenmevelPoint startPoint;

    public MissionMapDefinition GenerateMapDefinition( CityMapNode Node, MersenneTwister Random )
    {
        this.random = Random;
        CityMapNodeTypeData NodeData = Node.TypeData;
        int Columns = NodeData.IsLargeNode ? 4 : 3;
        int Rows = Columns;
        int PotionTerminals = Random.Next( 0, 3 );
        FlavorObjectSet Flavor = FlavorObjectSet.Junk;
        InteriorGenerationStyle Style = GetInteriorStyle( NodeData.Type );
        switch ( Style )
        {
            case InteriorGenerationStyle.Mission_Hacker:
                PotionTerminals += 3;
                Flavor = FlavorObjectSet.Mainframes;
                break;
            case InteriorGenerationStyle.Mission_OfficeBuilding:
            case InteriorGenerationStyle.Mission_Overdrive:
            case InteriorGenerationStyle.Mission_RobotCommand:
                Flavor = FlavorObjectSet.Mainframes;
                break;
            case InteriorGenerationStyle.Mission_TrainingGround:
                Flavor = FlavorObjectSet.TrainingGround;
                break;
            case InteriorGenerationStyle.Mission_ScienceLab:
            case InteriorGenerationStyle.Mission_Hostage:
                Flavor = FlavorObjectSet.TestTubes;
                break;
            case InteriorGenerationStyle.Mission_Shieldworks:
            case InteriorGenerationStyle.Mission_ReactorFab:
            case InteriorGenerationStyle.Mission_PropulsionLab:
            case InteriorGenerationStyle.Mission_Bahamut:
                Flavor = FlavorObjectSet.ScienceLab;
                break;
            case InteriorGenerationStyle.Mission_Armory:
                Flavor = FlavorObjectSet.Armory;
                break;
            case InteriorGenerationStyle.Mission_Factory:
            case InteriorGenerationStyle.Mission_PartsFabricator:
                Flavor = FlavorObjectSet.RobotConstruction;
                break;
            case InteriorGenerationStyle.Mission_Outrun:
                // A long strip, so the exit lies far from the start.
                Columns = 5;
                Rows = 2;
                break;
        }
        int Width = Columns * SLOT_SIZE;
        int Height = Rows * SLOT_SIZE;
        this.map = MissionMapDefinition.Create( MapModel.Create( ZenmevelRectangle.Create( 0, 0, Width, Height ) ), Width, Height, Node.PrimaryKeyID, WorldMapTileType.Wall );

        for ( int y = 0; y < Rows; y++ )
        {
            for ( int x = 0; x < Columns; x++ )
            {
                int RoomWidth = Random.Next( 5, SLOT_SIZE - 3 );
                int RoomHeight = Random.Next( 5, SLOT_SIZE - 3 );
                this.slotRooms.Add( this.AddRoom( MapModelRoomRole.Room, WorldMapTileType.Floor, ZenmevelRectangle.Create(
                    x * SLOT_SIZE + 2 + Random.Next( 0, SLOT_SIZE - 3 - RoomWidth ),
                    y * SLOT_SIZE + 2 + Random.Next( 0, SLOT_SIZE - 3 - RoomHeight ), RoomWidth, RoomHeight ) ) );
            }
        }

        // Links go from a slot to the one east or south of it. Taken in random order, a link that
        // joins two separate groups is kept (a spanning tree); one in four of the others becomes a
        // loop behind a locked door, so no room needs hacking to be reached.
        List<ZenmevelPoint> Links = new List<ZenmevelPoint>();
        for ( int i = 0; i < this.slotRooms.Count; i++ )
        {
            if ( i % Columns < Columns - 1 )
                Links.Add( ZenmevelPoint.Create( i, i + 1 ) );
            if ( i + Columns < this.slotRooms.Count )
                Links.Add( ZenmevelPoint.Create( i, i + Columns ) );
        }
        Configuration.Randomize( Links, Random );
        int[] Group = new int[this.slotRooms.Count];
        for ( int i = 0; i < Group.Length; i++ )
            Group[i] = i;
        for ( int i = 0; i < Links.Count; i++ )
        {
            int GroupA = Group[Links[i].X];
            int GroupB = Group[Links[i].Y];
            WorldMapTileType DoorType = WorldMapTileType.Door;
            if ( GroupA == GroupB )
            {
                if ( Random.Next( 0, 4 ) != 0 )
                    continue;
                DoorType = WorldMapTileType.LockedDoor;
            }
            for ( int j = 0; j < Group.Length; j++ )
            {
                if ( Group[j] == GroupB )
                    Group[j] = GroupA;
            }
            this.Connect( this.slotRooms[Links[i].X], this.slotRooms[Links[i].Y], Links[i].Y - Links[i].X != 1, DoorType );
        }

        // The exos start in a corner room; the other rooms in breadth-first order from it, so the
        // nearest come first.
        MapModelRoom Start = this.slotRooms[Random.Next( 0, 2 ) * ( Columns - 1 ) + Random.Next( 0, 2 ) * ( Rows - 1 ) * Columns];
        List<MapModelRoom> Reached = new List<MapModelRoom> { Start };
        Start.TempPathfinding_InClosedList = true;
        for ( int i = 0; i < Reached.Count; i++ )
        {
            for ( int j = 0; j < Reached[i].ConnectedRooms.Count; j++ )
            {
                MapModelRoom Next = Reached[i].ConnectedRooms[j];
                if ( Next.TempPathfinding_InClosedList )
                    continue;
                Next.TempPathfinding_InClosedList = true;
                Reached.Add( Next );
            }
        }
        List<MapModelRoom> ByDistance = Reached.FindAll( Room => Room.OriginalRole == MapModelRoomRole.Room && Room != Start );

        this.startPoint = Start.ComponentRectangles[0].CalculateCenterPoint();
        this.map.SetAllTilesInRectangle( this.map.Model.Rooms.IndexOf( Start ), ZenmevelRectangle.Create( this.startPoint.X - 1, this.startPoint.Y - 1, 2, 2 ), WorldMapTileType.ExoStart );
        Start.FeatureType = WorldMapTileType.ExoStart;

        // Objectives go to the farthest rooms, one a room; the hostages wait in three of them.
        WorldMapTileType Objective = GetObjectiveTileType( NodeData.MissionVictoryConditionType );
        int ObjectiveCount = Objective == WorldMapTileType.HumanCryopod ? 3 : Objective == WorldMapTileType.None ? 0 : 1;
        for ( int i = 0; i < ObjectiveCount; i++ )
            this.PlaceInCenter( ByDistance[ByDistance.Count - 1 - i], Objective );
        // The reactor the final battle defends stands next to the start.
        if ( Style == InteriorGenerationStyle.Mission_Defense )
            this.PlaceInCenter( ByDistance[0], WorldMapTileType.HumanReactor );

        for ( int i = 0; i < PotionTerminals; i++ )
        {
            MapModelRoom Room = ByDistance[Random.Next( 0, ByDistance.Count )];
            this.TryPlace( Room, this.GetRandomEdgePoint( Room ), WorldMapTileType.PotionTerminal1 + Random.Next( 0, 12 ) );
        }
        for ( int i = 0; i < this.slotRooms.Count; i++ )
        {
            for ( int Decor = Random.Next( 0, 4 ); Decor > 0; Decor-- )
                this.TryPlace( this.slotRooms[i], this.GetRandomEdgePoint( this.slotRooms[i] ), WorldMapTileType.FlavorJunk + (int)Flavor );
        }
        for ( int Hazards = Random.Next( 0, 4 ); Hazards > 0; Hazards-- )
            this.PutOnRandomFloor( ByDistance[Random.Next( 0, ByDistance.Count )], Random.NextBool() ? WorldMapTileType.Mines : WorldMapTileType.ElectricFloor );

        // Robots are placed on these later; a room may also get one spot for a special robot.
        for ( int i = 0; i < ByDistance.Count; i++ )
        {
            ZenmevelRectangle Rect = ByDistance[i].ComponentRectangles[0];
            for ( int Spots = 2 + Random.Next( 0, 1 + Rect.Width * Rect.Height / 20 ); Spots > 0; Spots-- )
                this.PutOnRandomFloor( ByDistance[i], WorldMapTileType.BotSpot );
            if ( Random.Next( 0, 3 ) == 0 )
                this.PutOnRandomFloor( ByDistance[i], WorldMapTileType.BotSpotSpecial );
        }
        return this.map;
    }

    /// <summary>Each node type has its mission style; the HQ's is the defence of the final battle.</summary>
    public static InteriorGenerationStyle GetInteriorStyle( CityMapNodeType NodeType )
    {
        switch ( NodeType )
        {
            case CityMapNodeType.HomeCommand:
            case CityMapNodeType.HomeCommandDefense: return InteriorGenerationStyle.Mission_Defense;
            case CityMapNodeType.Factory: return InteriorGenerationStyle.Mission_Factory;
            case CityMapNodeType.OfficeBuilding: return InteriorGenerationStyle.Mission_OfficeBuilding;
            case CityMapNodeType.Hacker: return InteriorGenerationStyle.Mission_Hacker;
            case CityMapNodeType.Destruction: return InteriorGenerationStyle.Mission_Destruction;
            case CityMapNodeType.HostageRescue: return InteriorGenerationStyle.Mission_Hostage;
            case CityMapNodeType.Firefight: return InteriorGenerationStyle.Mission_Firefight;
            case CityMapNodeType.Outrun: return InteriorGenerationStyle.Mission_Outrun;
            case CityMapNodeType.Overdrive: return InteriorGenerationStyle.Mission_Overdrive;
            case CityMapNodeType.Armory: return InteriorGenerationStyle.Mission_Armory;
            case CityMapNodeType.ScienceStation: return InteriorGenerationStyle.Mission_ScienceLab;
            case CityMapNodeType.PartsFab: return InteriorGenerationStyle.Mission_PartsFabricator;
            case CityMapNodeType.Shieldworks: return InteriorGenerationStyle.Mission_Shieldworks;
            case CityMapNodeType.ReactorFab: return InteriorGenerationStyle.Mission_ReactorFab;
            case CityMapNodeType.PropulsionLab: return InteriorGenerationStyle.Mission_PropulsionLab;
            case CityMapNodeType.Salvage: return InteriorGenerationStyle.Mission_Salvage;
            case CityMapNodeType.Blockade: return InteriorGenerationStyle.Mission_Blockade;
            case CityMapNodeType.Assassination: return InteriorGenerationStyle.Mission_Assassination;
            case CityMapNodeType.FuelDepot: return InteriorGenerationStyle.Mission_FuelDepot;
            case CityMapNodeType.TrainingGround: return InteriorGenerationStyle.Mission_TrainingGround;
            case CityMapNodeType.Bahamut: return InteriorGenerationStyle.Mission_Bahamut;
            case CityMapNodeType.RobotCommandCenter: return InteriorGenerationStyle.Mission_RobotCommand;
            default: return InteriorGenerationStyle.None;
        }
    }

    /// <summary>The tile a victory condition is about: the exit for None, nothing for the ones about robots.</summary>
    public static WorldMapTileType GetObjectiveTileType( MissionVictoryConditionType Condition )
    {
        switch ( Condition )
        {
            case MissionVictoryConditionType.None: return WorldMapTileType.ExoExit;
            case MissionVictoryConditionType.ReactorDestroyed: return WorldMapTileType.RobotReactor;
            case MissionVictoryConditionType.InvincibleRobotControlComputerDestroyed: return WorldMapTileType.InvincibleRobotControlComputer;
            case MissionVictoryConditionType.StandingNextToArmory: return WorldMapTileType.Armory;
            case MissionVictoryConditionType.StandingNextToConstructionVehicle: return WorldMapTileType.ConstructionVehicle;
            case MissionVictoryConditionType.RobotCommandComputerDestroyed: return WorldMapTileType.RobotCommandComputer;
            case MissionVictoryConditionType.StandingNextToPartsFabricator: return WorldMapTileType.PartsFabricator;
            case MissionVictoryConditionType.StandingNextToScienceStation: return WorldMapTileType.ScienceStation;
            case MissionVictoryConditionType.HostagesSaved: return WorldMapTileType.HumanCryopod;
            case MissionVictoryConditionType.RobotFabricationMachineDestroyed: return WorldMapTileType.RobotFabricationMachine;
            case MissionVictoryConditionType.StandingNextToShieldworks: return WorldMapTileType.Shieldworks;
            case MissionVictoryConditionType.StandingNextToReactorFabricator: return WorldMapTileType.ReactorFabricator;
            case MissionVictoryConditionType.StandingNextToPropulsionLab: return WorldMapTileType.PropulsionLab;
            case MissionVictoryConditionType.LargeFuelDepotTankDestroyed: return WorldMapTileType.LargeFuelDepotTank;
            case MissionVictoryConditionType.StandingNextToBahamutDevice: return WorldMapTileType.BahamutDevice;
            default: return WorldMapTileType.None;
        }
    }

    /// <summary>Adds a room to the model and paints its rectangles with its tile, each cell keeping the room's index.</summary>
    private MapModelRoom AddRoom( MapModelRoomRole Role, WorldMapTileType TileType, params ZenmevelRectangle[] Rectangles )
    {
        MapModelRoom Room = this.map.Model.PlaceRoom( Rectangles[0].CalculateCenterPoint(), TileType, Role, Rectangles );
        for ( int i = 0; i < Rectangles.Length; i++ )
            this.map.SetAllTilesInRectangle( this.map.Model.Rooms.Count - 1, Rectangles[i], TileType );
        return Room;
    }

    /// <summary>
    /// Joins room A to room B, which lies east of it (or south when Vertical): a door in each of
    /// the facing walls and a hallway between them that turns once, in the gap between the slots.
    /// </summary>
    private void Connect( MapModelRoom A, MapModelRoom B, bool Vertical, WorldMapTileType DoorType )
    {
        ZenmevelRectangle RectA = A.ComponentRectangles[0];
        ZenmevelRectangle RectB = B.ComponentRectangles[0];
        int WallA = Vertical ? RectA.Bottom : RectA.Right;
        int WallB = ( Vertical ? RectB.Top : RectB.Left ) - 1;
        int AcrossA = Vertical ? this.random.Next( RectA.Left, RectA.Right ) : this.random.Next( RectA.Top, RectA.Bottom );
        int AcrossB = Vertical ? this.random.Next( RectB.Left, RectB.Right ) : this.random.Next( RectB.Top, RectB.Bottom );
        int Turn = this.random.Next( WallA + 1, WallB );
        MapModelRoom Hallway = this.AddRoom( MapModelRoomRole.Hallway, WorldMapTileType.Floor,
            Span( Vertical, WallA + 1, AcrossA, Turn - WallA, 1 ),
            Span( Vertical, Turn, Math.Min( AcrossA, AcrossB ), 1, Math.Abs( AcrossA - AcrossB ) + 1 ),
            Span( Vertical, Turn, AcrossB, WallB - Turn, 1 ) );
        MapModelRoom DoorA = this.AddRoom( MapModelRoomRole.Door, DoorType, Span( Vertical, WallA, AcrossA, 1, 1 ) );
        MapModelRoom DoorB = this.AddRoom( MapModelRoomRole.Door, DoorType, Span( Vertical, WallB, AcrossB, 1, 1 ) );
        Join( A, DoorA );
        Join( DoorA, Hallway );
        Join( Hallway, DoorB );
        Join( DoorB, B );
    }

    /// <summary>A rectangle given along the link's direction and across it.</summary>
    private static ZenmevelRectangle Span( bool Vertical, int Along, int Across, int AlongLength, int AcrossLength )
    {
        if ( Vertical )
            return ZenmevelRectangle.Create( Across, Along, AcrossLength, AlongLength );
        return ZenmevelRectangle.Create( Along, Across, AlongLength, AcrossLength );
    }

    private static void Join( MapModelRoom A, MapModelRoom B )
    {
        A.ConnectedRooms.Add( B );
        B.ConnectedRooms.Add( A );
    }

    private void PlaceInCenter( MapModelRoom Room, WorldMapTileType Type )
    {
        ZenmevelRectangle Rect = Room.ComponentRectangles[0];
        WorldMapTileTypeData Data = WorldMapTileTypeData.Lookup[(int)Type];
        this.TryPlace( Room, ZenmevelPoint.Create( Rect.X + ( Rect.Width - Data.MultiTileWidth ) / 2, Rect.Y + ( Rect.Height - Data.MultiTileHeight ) / 2 ), Type );
        Room.FeatureType = Type;
    }

    private ZenmevelPoint GetRandomEdgePoint( MapModelRoom Room )
    {
        ZenmevelRectangle Rect = Room.ComponentRectangles[0];
        int X = this.random.Next( Rect.Left, Rect.Right );
        int Y = this.random.Next( Rect.Top, Rect.Bottom );
        if ( this.random.NextBool() )
            X = this.random.NextBool() ? Rect.Left : Rect.Right - 1;
        else
            Y = this.random.NextBool() ? Rect.Top : Rect.Bottom - 1;
        return ZenmevelPoint.Create( X, Y );
    }

    /// <summary>Gives an open tile type to a plain floor cell of the room, if one of ten random tries finds one.</summary>
    private void PutOnRandomFloor( MapModelRoom Room, WorldMapTileType Type )
    {
        ZenmevelRectangle Rect = Room.ComponentRectangles[0];
        for ( int Try = 0; Try < 10; Try++ )
        {
            ZenmevelPoint Point = ZenmevelPoint.Create( this.random.Next( Rect.Left, Rect.Right ), this.random.Next( Rect.Top, Rect.Bottom ) );
            if ( this.map.GetCellAtPoint( Point ).TileType != WorldMapTileType.Floor )
                continue;
            this.map.SetTileAtPoint( Point, Type );
            return;
        }
    }

    /// <summary>
    /// Puts a piece with its top-left part at TopLeft, on plain floor of the room, where no door or
    /// other piece touches it and the exos can still walk everywhere they could; otherwise leaves
    /// the floor as it was.
    /// </summary>
    private bool TryPlace( MapModelRoom Room, ZenmevelPoint TopLeft, WorldMapTileType Type )
    {
        int Index = this.map.Model.Rooms.IndexOf( Room );
        List<ZenmevelPoint> Offsets = WorldMapTileTypeData.Lookup[(int)Type].OffsetsToPlaceOtherPartsOfMultiTilePiece;
        for ( int i = 0; i < Offsets.Count; i++ )
        {
            MissionMapDefinitionCell Cell = this.map.GetCellAtPoint( TopLeft.X + Offsets[i].X, TopLeft.Y + Offsets[i].Y );
            if ( Cell == null || Cell.ModelRoomIndex != Index || Cell.TileType != WorldMapTileType.Floor )
                return false;
            for ( int Direction = 0; Direction < 4; Direction++ )
            {
                MissionMapDefinitionCell Neighbor = this.map.GetNeighborByPsuedoAdjacencyIndex( Cell, Direction );
                if ( Neighbor.TileType != WorldMapTileType.Wall && !WorldMapTileTypeData.Lookup[(int)Neighbor.TileType].IsOpenTerrain )
                    return false;
            }
        }
        int Reachable = this.CountCellsReachableFromStart() - ( GetIsOpen( Type ) ? 0 : Offsets.Count );
        this.map.SeedMultiTile( Index, TopLeft, Type );
        if ( this.CountCellsReachableFromStart() == Reachable )
            return true;
        for ( int i = 0; i < Offsets.Count; i++ )
            this.map.SetTileAtPoint( Index, ZenmevelPoint.Create( TopLeft.X + Offsets[i].X, TopLeft.Y + Offsets[i].Y ), WorldMapTileType.Floor, false );
        return false;
    }

    /// <summary>How many cells an exo can walk to from the start without hacking (floor, plain doors).</summary>
    private int CountCellsReachableFromStart()
    {
        bool[] IsReached = new bool[this.map.GetWidth() * this.map.GetHeight()];
        List<MissionMapDefinitionCell> Reached = new List<MissionMapDefinitionCell> { this.map.GetCellAtPoint( this.startPoint ) };
        IsReached[Reached[0].PrimaryKeyWithinMapDefinition] = true;
        for ( int i = 0; i < Reached.Count; i++ )
        {
            for ( int Direction = 0; Direction < 4; Direction++ )
            {
                MissionMapDefinitionCell Neighbor = this.map.GetNeighborByPsuedoAdjacencyIndex( Reached[i], Direction );
                if ( Neighbor == null || IsReached[Neighbor.PrimaryKeyWithinMapDefinition] || !GetIsOpen( Neighbor.TileType ) )
                    continue;
                IsReached[Neighbor.PrimaryKeyWithinMapDefinition] = true;
                Reached.Add( Neighbor );
            }
        }
        return Reached.Count;
    }

    private static bool GetIsOpen( WorldMapTileType Type )
    {
        WorldMapTileTypeData Data = WorldMapTileTypeData.Lookup[(int)Type];
        return Data.IsOpenTerrain || ( Data.IsDoor && !Data.MustBeHacked );
    }
}
