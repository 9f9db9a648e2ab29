using UnityEngine;

//NOTE: Changing this order will break loading of map packs, so please don't do that unless absolutely required!
public enum MapModelRoomRole
{
  /// <summary>
  /// Map packs store these numbers, so the order has to stay fixed.
  /// </summary>
  None,
  Room,
  Hallway,
  Door
}
