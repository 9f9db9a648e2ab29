/// <summary>
/// Versions of the saved and sent world data, oldest first: a reader compares with >= to know
/// which fields the data holds, so a new version goes last. The last one is the current one.
/// </summary>
public enum WorldSerializationVersion
{
    V2,
    V3,
    V8,
    ExoPodPermDead,
    ShieldsPreservedBetweenMissions,
    CustomExoPodNames,
    SlotEmptyOnStart,
    RolledBackMissileBoats,
    MissileBoatNavyCampaignAdded,
    MissionMapCellsKeepTheirContents
}
