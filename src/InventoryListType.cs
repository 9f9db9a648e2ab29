/*
 * Inventory list kinds: unequipped, equipped and archived; Length is 3.
 */
using UnityEngine;

public enum InventoryListType
{
    Unequipped,
    Equipped,
    Archived,

    Length
}
