/*
 * Holds a map's overall bounds and its list of rooms, and writes and reads both in a fixed field
 * order. Rooms are added through PlaceRoom. On load, room links are first read as indexes and only
 * turned into references once every room exists.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapModel
{
  public ZenmevelRectangle OverallBounds = ZenmevelRectangle.AllZerosInstance;
  public readonly List<MapModelRoom> Rooms = new List<MapModelRoom>();

  private MapModel()
  {
  }

  /// <summary>
  /// Stores the bounds and then shifts them by their own X and Y through MoveLeft and MoveUp; the
  /// model it returns has no rooms yet.
  /// </summary>
  public static MapModel Create(ZenmevelRectangle OverallBounds)
  {
    MapModel mapModel = new MapModel();
    mapModel.OverallBounds = OverallBounds;
    int offsetX = mapModel.OverallBounds.X;
    int offsetY = mapModel.OverallBounds.Y;
    mapModel.OverallBounds = mapModel.OverallBounds.MoveLeft(offsetX).MoveUp(offsetY);
    int index = 1;
    for (int count = mapModel.Rooms.Count; index < count; ++index)
    {
      MapModelRoom room = mapModel.Rooms[index];
      room.OriginalCenter.X = room.OriginalCenter.X - offsetX;
      room.OriginalCenter.Y = room.OriginalCenter.Y - offsetY;
    }
    return mapModel;
  }

  /// <summary>
  /// The new room keeps a reference to this model, and its position in Rooms is the index that
  /// other rooms' links use when serialized.
  /// </summary>
  public MapModelRoom PlaceRoom(
    ZenmevelPoint Location,
    WorldMapTileType NewRoomType,
    MapModelRoomRole Role,
    params ZenmevelRectangle[] ComponentRectangles)
  {
    MapModelRoom mapModelRoom = new MapModelRoom(this, Location, NewRoomType, Role, ComponentRectangles);
    this.Rooms.Add(mapModelRoom);
    return mapModelRoom;
  }

  /// <summary>
  /// The order is X, Y, Width, Height, the room count, then each room; DeserializeFrom must read in
  /// exactly this order.
  /// </summary>
  public void SerializeTo(ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork)
  {
    Buffer.AddItem(this.OverallBounds.X);
    Buffer.AddItem(this.OverallBounds.Y);
    Buffer.AddItem(this.OverallBounds.Width);
    Buffer.AddItem(this.OverallBounds.Height);
    Buffer.AddItem(this.Rooms.Count);
    for (int index = 0; index < this.Rooms.Count; ++index)
      this.Rooms[index].SerializeTo(Buffer, IsForSendingOverNetwork);
  }

  public static MapModel DeserializeFrom(
    ZenmevelDeserializationBuffer InputBuffer,
    bool IsLoadingFromNetwork,
    WorldSerializationVersion DeserializingWorldVersion)
  {
    MapModel mapModel = new MapModel();
    // C# evaluates arguments left to right, so the four reads come out as X, Y, Width and Height
    // in the order they were written.
    mapModel.OverallBounds = ZenmevelRectangle.Create(InputBuffer.ReadInt32(), InputBuffer.ReadInt32(), InputBuffer.ReadInt32(), InputBuffer.ReadInt32());
    int roomCount = InputBuffer.ReadInt32();
    for (int index = 0; index < roomCount; ++index)
      mapModel.Rooms.Add(MapModelRoom.DeserializeFrom(mapModel, InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion));
    // Links are resolved in this second pass because a room can point at rooms stored after it; an
    // index outside Rooms throws here. The index list is dropped once it is used.
    for (int roomIndex = 0; roomIndex < mapModel.Rooms.Count; ++roomIndex)
    {
      MapModelRoom room = mapModel.Rooms[roomIndex];
      for (int linkIndex = 0; linkIndex < room.DeserializationOnly_ConnectedRoomIndexes.Count; ++linkIndex)
        room.ConnectedRooms.Add(mapModel.Rooms[room.DeserializationOnly_ConnectedRoomIndexes[linkIndex]]);
      room.DeserializationOnly_ConnectedRoomIndexes = null;
    }
    return mapModel;
  }
}
