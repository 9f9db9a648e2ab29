/*
 * Fills a room's spawn cells in a mission map with enemy types drawn at random from weighted
 * pools. Callers first register patterns and build entity type sets, where each StartNew call
 * opens a set that the following AddToCurrent calls fill, and then call PopulateRoom once per
 * room. PopulateRoom picks a pattern, gathers the room's empty bot spots, fills special spots once
 * enough campaign days have passed, and then fills the normal spots from one chosen main set.
 */
using System.Collections.Generic;

public class RoomEnemyPopulator
{
  /// <summary>
  /// Weighting is by repetition: a pattern or type added N times is N times as likely in the
  /// uniform picks made by PopulateRoom.
  /// </summary>
  private readonly List<RoomEnemyPopulationPattern> EligiblePatterns = new List<RoomEnemyPopulationPattern>();
  private readonly List<List<GameEntityTypeData>> EligibleMainEntityTypeSets = new List<List<GameEntityTypeData>>();
  private readonly List<List<GameEntityTypeData>> EligibleSpecialEntityTypeSets = new List<List<GameEntityTypeData>>();
  private static List<MissionMapDefinitionCell> workingMapCells = new List<MissionMapDefinitionCell>();
  public static List<GameEntityTypeData> workingEntityTypes = new List<GameEntityTypeData>();
  /// <summary>
  /// Static scratch lists shared by every instance and cleared at the start of each PopulateRoom,
  /// so their contents are only meaningful during one call.
  /// </summary>
  private static readonly List<ZenmevelPoint> tempStatic_PopulateRoomTargets = new List<ZenmevelPoint>();
  private static readonly List<ZenmevelPoint> tempStatic_PopulateRoomSpecialTargets = new List<ZenmevelPoint>();

  private RoomEnemyPopulator()
  {
  }

  public static RoomEnemyPopulator Create() => new RoomEnemyPopulator();

  /// <summary>
  /// Adds the whole Patterns array Count times; a Count of 0 or less adds nothing.
  /// </summary>
  public void AddEligiblePattern(int Count, params RoomEnemyPopulationPattern[] Patterns)
  {
    if (Patterns == null)
      return;
    for (int index = 0; index < Count; ++index)
      this.EligiblePatterns.AddRange(Patterns);
  }

  public void StartNewMainEntityTypeSet()
  {
    this.EligibleMainEntityTypeSets.Add(new List<GameEntityTypeData>());
  }

  /// <summary>
  /// Appends only to the most recently started set, and does nothing if StartNewMainEntityTypeSet
  /// has never been called. Example: Count 2 with types A and B makes the set A, B, A, B.
  /// </summary>
  public void AddToCurrentMainEntityTypeSet(
    int Count,
    params GameEntityTypeData[] EntityTypes)
  {
    if (EntityTypes == null || this.EligibleMainEntityTypeSets.Count <= 0)
      return;
    for (int index = 0; index < Count; ++index)
      this.EligibleMainEntityTypeSets[this.EligibleMainEntityTypeSets.Count - 1].AddRange(EntityTypes);
  }

  public void StartNewSpecialEntityTypeSet()
  {
    this.EligibleSpecialEntityTypeSets.Add(new List<GameEntityTypeData>());
  }

  public void AddToCurrentSpecialEntityTypeSet(
    int Count,
    params GameEntityTypeData[] EntityTypes)
  {
    if (EntityTypes == null || this.EligibleSpecialEntityTypeSets.Count <= 0)
      return;
    for (int index = 0; index < Count; ++index)
      this.EligibleSpecialEntityTypeSets[this.EligibleSpecialEntityTypeSets.Count - 1].AddRange(EntityTypes);
  }

  /// <summary>
  /// The random draws happen in a fixed order: pattern, then special set and types, then main set,
  /// then spot and type pairs. For a given MersenneTwister seed the placements therefore depend on
  /// that order and on the map contents, and changing either changes them.
  /// </summary>
  public void PopulateRoom(
    MissionMapDefinition MapDefinition,
    MapModelRoom Room,
    CityMapNodeType CityMapNodeType,
    MersenneTwister Random)
  {
    if (this.EligiblePatterns.Count <= 0)
      return;
    // The room's position in the model's list is compared with each cell's ModelRoomIndex to find
    // which cells belong to this room.
    int modelRoomIndex = MapDefinition.Model.Rooms.IndexOf(Room);
    RoomEnemyPopulationPattern eligiblePattern = this.EligiblePatterns[Random.Next(0, this.EligiblePatterns.Count)];
    List<ZenmevelPoint> botSpots = RoomEnemyPopulator.tempStatic_PopulateRoomTargets;
    List<ZenmevelPoint> specialBotSpots = RoomEnemyPopulator.tempStatic_PopulateRoomSpecialTargets;
    botSpots.Clear();
    specialBotSpots.Clear();
    int roomCellCount = 0;
    // Only OnBotSpots gathers spots; any other pattern leaves both lists empty, so nothing is
    // placed in the room.
    switch (eligiblePattern)
    {
      case RoomEnemyPopulationPattern.OnBotSpots:
        // Scans every cell of the map and keeps the cells of this room that have no entity yet,
        // split into normal and special spots by BotSpot and BotSpotSpecial tile type.
        for (int x = 0; x < MapDefinition.GetWidth(); ++x)
        {
          for (int y = 0; y < MapDefinition.GetHeight(); ++y)
          {
            ZenmevelPoint locationCopy = ZenmevelPoint.Create(x, y);
            MissionMapDefinitionCell cellAtPoint = MapDefinition.GetCellAtPoint(locationCopy);
            if (cellAtPoint.ModelRoomIndex == modelRoomIndex)
            {
              ++roomCellCount;
              if (cellAtPoint.EntityType == GameEntityType.None)
              {
                switch (cellAtPoint.TileType)
                {
                  case WorldMapTileType.BotSpot:
                    botSpots.Add(locationCopy);
                    continue;
                  case WorldMapTileType.BotSpotSpecial:
                    specialBotSpots.Add(locationCopy);
                    continue;
                  default:
                    continue;
                }
              }
            }
          }
        }
        break;
    }
    // Days elapsed are CampaignDays minus DaysLeft, and special spots are filled only when that
    // number is greater than the difficulty's NoSpecialSeedingBotsForDays: on Hard, with a value
    // of 3, at least 4 days must have elapsed. Until then the special spots stay empty.
    if (World.Instance.Difficulty.NoSpecialSeedingBotsForDays < World.CampaignDays - World.Instance.DaysLeft && specialBotSpots.Count > 0)
    {
      List<GameEntityTypeData> specialEntityTypes = null;
      if (this.EligibleSpecialEntityTypeSets.Count > 0)
        specialEntityTypes = this.EligibleSpecialEntityTypeSets[Random.Next(0, this.EligibleSpecialEntityTypeSets.Count)];
      if (specialEntityTypes != null)
      {
        // Every special spot gets a type, each picked independently from the chosen set, so the
        // same type can appear more than once.
        for (int index = 0; index < specialBotSpots.Count; ++index)
        {
          GameEntityTypeData specialEntityType = specialEntityTypes[Random.Next(0, specialEntityTypes.Count)];
          MissionMapDefinitionCell cellAtPoint = MapDefinition.GetCellAtPoint(specialBotSpots[index]);
          cellAtPoint.EntityType = specialEntityType.Type;
          MissionMapTypeData.logging_SpecialBotSelectionCounts[specialEntityType.Type] = MissionMapTypeData.logging_SpecialBotSelectionCounts[specialEntityType.Type] + 1;
        }
      }
    }
    List<GameEntityTypeData> mainEntityTypes = null;
    if (this.EligibleMainEntityTypeSets.Count > 0)
      mainEntityTypes = this.EligibleMainEntityTypeSets[Random.Next(0, this.EligibleMainEntityTypeSets.Count)];
    if (mainEntityTypes == null || mainEntityTypes.Count <= 0)
      return;
    RoomEnemyPopulator.workingEntityTypes.Clear();
    // Types are picked from this copy with replacement and never removed, so the loop below runs
    // until every gathered bot spot has been used.
    for (int index = mainEntityTypes.Count - 1; index >= 0; --index)
      RoomEnemyPopulator.workingEntityTypes.Add(mainEntityTypes[index]);
    while (botSpots.Count > 0 && RoomEnemyPopulator.workingEntityTypes.Count > 0)
    {
      // Spots are picked at random and removed, so each spot gets at most one entity; a spot whose
      // cell is null is dropped without a type being picked.
      int index = Random.Next(0, botSpots.Count);
      MissionMapDefinitionCell cellAtPoint = MapDefinition.GetCellAtPoint(botSpots[index]);
      botSpots.RemoveAt(index);
      if (cellAtPoint == null)
        continue;
      if (RoomEnemyPopulator.workingEntityTypes.Count <= 0)
        break;
      GameEntityTypeData workingEntityType = RoomEnemyPopulator.workingEntityTypes[Random.Next(0, RoomEnemyPopulator.workingEntityTypes.Count)];
      cellAtPoint.EntityType = workingEntityType.Type;
      MissionMapTypeData.logging_NormalBotSelectionCounts[workingEntityType.Type] = MissionMapTypeData.logging_NormalBotSelectionCounts[workingEntityType.Type] + 1;
    }
  }
}
