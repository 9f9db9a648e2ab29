/*
 * Describes one room of a MapModel as a set of rectangles with a center, floor and feature tile
 * types, a role and links to other rooms. Links are serialized as positions in the owning model's
 * Rooms list; on load they are kept as raw indexes for MapModel.DeserializeFrom to resolve. It can
 * also report whether any cell of its rectangles in a mission map has a given tile type.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapModelRoom
{
  public MapModel Model = null;
  public readonly List<ZenmevelRectangle> ComponentRectangles = new List<ZenmevelRectangle>();
  public ZenmevelPoint OriginalCenter = ZenmevelPoint.ZeroZeroPoint;
  public readonly List<MapModelRoom> ConnectedRooms = new List<MapModelRoom>();
  public WorldMapTileType FloorType = WorldMapTileType.None;
  public WorldMapTileType FeatureType = WorldMapTileType.None;
  public MapModelRoomRole OriginalRole = MapModelRoomRole.None;
  /// <summary>
  /// Holds a value only between MapModelRoom.DeserializeFrom and the link pass in
  /// MapModel.DeserializeFrom, which sets it back to null.
  /// </summary>
  public List<int> DeserializationOnly_ConnectedRoomIndexes = null;
  /// <summary>
  /// Scratch state used by pathfinding code outside this class; none of these fields is serialized.
  /// </summary>
  public int TempPathfinding_CumulativeCost = 0;
  public MapModelRoom TempPathfinding_ParentTile = null;
  public int TempPathfinding_PathfindingCall = 0;
  public bool TempPathfinding_InOpenList = false;
  public bool TempPathfinding_InClosedList = false;

  /// <summary>
  /// ComponentRectangles is params, so callers may pass none, as DeserializeFrom does before adding
  /// the rectangles it reads. FeatureType is not a constructor argument and stays None until it is
  /// set.
  /// </summary>
  public MapModelRoom(
    MapModel Model,
    ZenmevelPoint OriginalCenter,
    WorldMapTileType FloorType,
    MapModelRoomRole Role,
    params ZenmevelRectangle[] ComponentRectangles)
  {
    this.Model = Model;
    this.OriginalCenter = OriginalCenter;
    this.FloorType = FloorType;
    this.OriginalRole = Role;
    this.ComponentRectangles.AddRange(ComponentRectangles);
  }

  /// <summary>
  /// The field order must match DeserializeFrom: center, floor, role, feature, the rectangle count
  /// and rectangles, then the link count and link indexes.
  /// </summary>
  public void SerializeTo(ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork)
  {
    Buffer.AddItem(this.OriginalCenter.X);
    Buffer.AddItem(this.OriginalCenter.Y);
    Buffer.AddItem((int) this.FloorType);
    Buffer.AddItem((int) this.OriginalRole);
    Buffer.AddItem((int) this.FeatureType);
    Buffer.AddItem(this.ComponentRectangles.Count);
    for (int index = 0; index < this.ComponentRectangles.Count; ++index)
    {
      Buffer.AddItem(this.ComponentRectangles[index].X);
      Buffer.AddItem(this.ComponentRectangles[index].Y);
      Buffer.AddItem(this.ComponentRectangles[index].Width);
      Buffer.AddItem(this.ComponentRectangles[index].Height);
    }
    Buffer.AddItem(this.ConnectedRooms.Count);
    for (int index = 0; index < this.ConnectedRooms.Count; ++index)
      Buffer.AddItem(this.Model.Rooms.IndexOf(this.ConnectedRooms[index]));
  }

  public static MapModelRoom DeserializeFrom(
    MapModel Model,
    ZenmevelDeserializationBuffer InputBuffer,
    bool IsLoadingFromNetwork,
    WorldSerializationVersion DeserializingWorldVersion)
  {
    // Left-to-right argument evaluation reads X before Y. Floor and role are read before
    // construction and feature after it, matching the write order.
    ZenmevelPoint OriginalCenter = ZenmevelPoint.Create(InputBuffer.ReadInt32(), InputBuffer.ReadInt32());
    WorldMapTileType FloorType = (WorldMapTileType) InputBuffer.ReadInt32();
    MapModelRoomRole Role = (MapModelRoomRole) InputBuffer.ReadInt32();
    MapModelRoom mapModelRoom = new MapModelRoom(Model, OriginalCenter, FloorType, Role);
    mapModelRoom.FeatureType = (WorldMapTileType) InputBuffer.ReadInt32();
    int rectangleCount = InputBuffer.ReadInt32();
    for (int index = 0; index < rectangleCount; ++index)
      mapModelRoom.ComponentRectangles.Add(ZenmevelRectangle.Create(InputBuffer.ReadInt32(), InputBuffer.ReadInt32(), InputBuffer.ReadInt32(), InputBuffer.ReadInt32()));
    mapModelRoom.DeserializationOnly_ConnectedRoomIndexes = new List<int>();
    int connectedRoomCount = InputBuffer.ReadInt32();
    for (int index = 0; index < connectedRoomCount; ++index)
      mapModelRoom.DeserializationOnly_ConnectedRoomIndexes.Add(InputBuffer.ReadInt32());
    return mapModelRoom;
  }

  /// <summary>
  /// Scans each rectangle over X from Left to Right - 1 and Y from Top to Bottom - 1, returning
  /// true at the first cell of the type. With no rectangles, or no match, it returns false; cells
  /// shared by overlapping rectangles are scanned again.
  /// </summary>
  public bool ContainsTileOfType(MissionMapDefinition MapDefinition, WorldMapTileType TileType)
  {
    for (int index = 0; index < this.ComponentRectangles.Count; ++index)
    {
      ZenmevelRectangle componentRectangle = this.ComponentRectangles[index];
      for (int x = componentRectangle.Left; x < componentRectangle.Right; ++x)
      {
        for (int y = componentRectangle.Top; y < componentRectangle.Bottom; ++y)
        {
          if ((int) MapDefinition.GetCellAtPoint(x, y).TileType == (int) TileType)
            return true;
        }
      }
    }
    return false;
  }
}
