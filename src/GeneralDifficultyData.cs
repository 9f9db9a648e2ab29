/*
 * Builds settings records for game difficulties. The constructor fills fixed tuning values from a
 * switch and derives enemy levels per day from the count of levelled robots. It then fills four
 * per-level multiplier tables (normal and boss, health and attack) with a three-segment linear
 * curve and builds a localized description from those values. Initialize must run before Lookup or
 * Sorted are read: it builds the records, indexes them by enum value, orders them by SortOrder and
 * writes a CSV that compares plain exponential growth with the curve. GetShieldMultiplierForLevel
 * and GetAttackMultiplierForLevel read the tables with the level clamped into range.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GeneralDifficultyData
{
  public GeneralDifficulty Difficulty;
  public string JustTheName;
  public string Name;
  public string Description;
  /// <summary>
  /// These defaults stand wherever a constructor case does not assign the field; for example Expert
  /// and Misery never set NoSpecialSeedingBotsForDays or HandDesignedBotMixForDays, so both stay 0
  /// for them.
  /// </summary>
  public int StartingManufacturingLevel = 50;
  public int ManufacturingLevelIncreasesPerDay = 1;
  public int StartingBotsDivisor = 1;
  public float MultiplierForExoHealth = 1f;
  public float MultiplierForNonBossBotHealth = 1f;
  public int MaxHQHealth = 0;
  /// <summary>
  /// The constructor overwrites this 9 for every listed difficulty; it only survives for the Length
  /// and unknown cases, which return before the recalculation.
  /// </summary>
  public int EnemyLevelsPerDay = 9;
  public int BotRangeIncreasesEveryXLevels = 10;
  public int AllowLineageLevelsToExceedAverageBy = 5;
  public int EnemyAlertRange = 7;
  /// <summary>
  /// Indexed by level minus one; once built, each holds MaxAllowedRobotLevel entries, and the
  /// getters clamp reads into that range.
  /// </summary>
  private readonly List<float> NormalRobotHealthMultiplierByLevel = new List<float>();
  private readonly List<float> BossRobotHealthMultiplierByLevel = new List<float>();
  private readonly List<float> NormalRobotAttackMultiplierByLevel = new List<float>();
  private readonly List<float> BossRobotAttackMultiplierByLevel = new List<float>();
  public float StorePurchasePriceMultiplier = 1f;
  public int WinScoreMultiplier = 1;
  public int HandDesignedBotMixForDays = 0;
  public int NoSpecialSeedingBotsForDays = 0;
  public int MaxAllowedRobotLevel = 10;
  public float HealthMagnitudeDependentEffectMultiplier = 1f;
  public int BossesPerAssassinationMission = 3;
  /// <summary>
  /// Five slots indexed by category; each case sets only some of them and the rest stay 0, e.g.
  /// Casual leaves slots 0 and 4 at 0.
  /// </summary>
  public int[] PotionTypeCountsByCategory = new int[5];
  public int SortOrder = 0;
  /// <summary>
  /// Holds the exponent of the first table built for this instance, with -1 meaning nothing
  /// captured yet; Initialize raises it to each level's power for the CSV "_Old" column.
  /// </summary>
  private float debugOnly_BaseNormalRobotHealthExponent = -1f;
  /// <summary>
  /// Sized by the Length member and indexed by the enum's integer value; any slot that Initialize
  /// does not construct stays null.
  /// </summary>
  public static GeneralDifficultyData[] Lookup = new GeneralDifficultyData[(int) GeneralDifficulty.Length];
  private static bool HasInitialized = false;
  /// <summary>
  /// Filled and sorted by Initialize in ascending SortOrder.
  /// </summary>
  public static List<GeneralDifficultyData> Sorted = new List<GeneralDifficultyData>();

  /// <summary>
  /// Everything after the first switch depends on values the cases set, so a new difficulty needs a
  /// case in both switches and must assign all five curve variables; C# definite assignment refuses
  /// to compile a case that reaches the table building without them.
  /// </summary>
  public GeneralDifficultyData(GeneralDifficulty Difficulty)
  {
    this.Difficulty = Difficulty;
    string descriptionKeyName = "";
    float baseValue;
    float normalHealthExponent;
    float normalAttackExponent;
    float bossHealthExponent;
    float bossAttackExponent;
    switch (this.Difficulty)
    {
      // Length is the count marker, not a playable difficulty: returning here leaves every
      // default, empty tables and null Name and Description.
      case GeneralDifficulty.Length:
        return;
      case GeneralDifficulty.Casual:
        this.StartingManufacturingLevel = 10;
        this.ManufacturingLevelIncreasesPerDay = 1;
        this.StartingBotsDivisor = 3;
        this.BotRangeIncreasesEveryXLevels = 12;
        descriptionKeyName = "Casual";
        this.MaxHQHealth = 10;
        this.MaxAllowedRobotLevel = 10;
        baseValue = 1f;
        normalHealthExponent = 1.11f;
        normalAttackExponent = 1.11f;
        bossHealthExponent = 1.08f;
        bossAttackExponent = 1.08f;
        this.PotionTypeCountsByCategory[1] = 3;
        this.PotionTypeCountsByCategory[2] = 6;
        this.PotionTypeCountsByCategory[3] = 3;
        this.WinScoreMultiplier = 3;
        this.MultiplierForExoHealth = 7f;
        this.BossesPerAssassinationMission = 3;
        this.HandDesignedBotMixForDays = 3;
        this.NoSpecialSeedingBotsForDays = 20;
        break;
      case GeneralDifficulty.Easy:
        this.StartingManufacturingLevel = 30;
        this.ManufacturingLevelIncreasesPerDay = 6;
        this.BotRangeIncreasesEveryXLevels = 5;
        this.EnemyAlertRange = 11;
        descriptionKeyName = "Easy";
        this.MaxHQHealth = 7;
        this.MaxAllowedRobotLevel = 18;
        baseValue = 2f;
        normalHealthExponent = 1.12f;
        normalAttackExponent = 1.15f;
        bossHealthExponent = 1.09f;
        bossAttackExponent = 1.1f;
        this.StorePurchasePriceMultiplier = 1.2f;
        this.PotionTypeCountsByCategory[1] = 2;
        this.PotionTypeCountsByCategory[2] = 6;
        this.PotionTypeCountsByCategory[3] = 4;
        this.WinScoreMultiplier = 10;
        this.MultiplierForNonBossBotHealth = 2f;
        this.BossesPerAssassinationMission = 4;
        this.HandDesignedBotMixForDays = 2;
        this.NoSpecialSeedingBotsForDays = 8;
        this.HealthMagnitudeDependentEffectMultiplier = 1.5f;
        break;
      case GeneralDifficulty.Medium:
        this.StartingManufacturingLevel = 33;
        this.ManufacturingLevelIncreasesPerDay = 7;
        this.BotRangeIncreasesEveryXLevels = 5;
        this.EnemyAlertRange = 12;
        descriptionKeyName = "Medium";
        this.MaxHQHealth = 5;
        this.MaxAllowedRobotLevel = 19;
        baseValue = 2.33f;
        normalHealthExponent = 1.123f;
        normalAttackExponent = 1.16f;
        bossHealthExponent = 1.093f;
        bossAttackExponent = 1.11f;
        this.StorePurchasePriceMultiplier = 1.33f;
        this.PotionTypeCountsByCategory[1] = 1;
        this.PotionTypeCountsByCategory[2] = 5;
        this.PotionTypeCountsByCategory[3] = 6;
        this.WinScoreMultiplier = 15;
        this.MultiplierForNonBossBotHealth = 2.3f;
        this.BossesPerAssassinationMission = 5;
        this.HandDesignedBotMixForDays = 1;
        this.NoSpecialSeedingBotsForDays = 6;
        this.HealthMagnitudeDependentEffectMultiplier = 1.67f;
        break;
      case GeneralDifficulty.Hard:
        this.StartingManufacturingLevel = 36;
        this.ManufacturingLevelIncreasesPerDay = 8;
        this.BotRangeIncreasesEveryXLevels = 5;
        this.EnemyAlertRange = 13;
        baseValue = 2.66f;
        normalHealthExponent = 1.126f;
        normalAttackExponent = 1.17f;
        bossHealthExponent = 1.096f;
        bossAttackExponent = 1.12f;
        this.StorePurchasePriceMultiplier = 1.46f;
        descriptionKeyName = "Hard";
        this.MaxHQHealth = 4;
        this.MaxAllowedRobotLevel = 21;
        this.AllowLineageLevelsToExceedAverageBy = 6;
        this.PotionTypeCountsByCategory[2] = 6;
        this.PotionTypeCountsByCategory[3] = 5;
        this.PotionTypeCountsByCategory[4] = 1;
        this.WinScoreMultiplier = 30;
        this.MultiplierForNonBossBotHealth = 2.6f;
        this.BossesPerAssassinationMission = 6;
        this.HandDesignedBotMixForDays = 0;
        this.NoSpecialSeedingBotsForDays = 3;
        this.HealthMagnitudeDependentEffectMultiplier = 1.83f;
        break;
      case GeneralDifficulty.Expert:
        this.StartingManufacturingLevel = 40;
        this.ManufacturingLevelIncreasesPerDay = 9;
        this.BotRangeIncreasesEveryXLevels = 4;
        this.EnemyAlertRange = 14;
        baseValue = 3f;
        normalHealthExponent = 1.13f;
        normalAttackExponent = 1.18f;
        bossHealthExponent = 1.1f;
        bossAttackExponent = 1.13f;
        this.StorePurchasePriceMultiplier = 1.6f;
        descriptionKeyName = "Expert";
        this.MaxHQHealth = 3;
        this.MaxAllowedRobotLevel = 22;
        this.AllowLineageLevelsToExceedAverageBy = 7;
        this.MultiplierForExoHealth = 0.75f;
        this.MultiplierForNonBossBotHealth = 3f;
        this.BossesPerAssassinationMission = 7;
        this.PotionTypeCountsByCategory[2] = 5;
        this.PotionTypeCountsByCategory[3] = 5;
        this.PotionTypeCountsByCategory[4] = 2;
        this.WinScoreMultiplier = 50;
        this.HealthMagnitudeDependentEffectMultiplier = 2f;
        break;
      case GeneralDifficulty.Misery:
        this.StartingManufacturingLevel = 50;
        this.ManufacturingLevelIncreasesPerDay = 12;
        this.BotRangeIncreasesEveryXLevels = 4;
        this.EnemyAlertRange = 18;
        baseValue = 4f;
        normalHealthExponent = 1.14f;
        normalAttackExponent = 1.19f;
        bossHealthExponent = 1.11f;
        bossAttackExponent = 1.14f;
        this.StorePurchasePriceMultiplier = 2.8f;
        descriptionKeyName = "Misery";
        this.MaxHQHealth = 2;
        this.MaxAllowedRobotLevel = 25;
        this.AllowLineageLevelsToExceedAverageBy = 8;
        this.MultiplierForExoHealth = 0.75f;
        this.MultiplierForNonBossBotHealth = 3.3f;
        this.BossesPerAssassinationMission = 9;
        this.PotionTypeCountsByCategory[2] = 5;
        this.PotionTypeCountsByCategory[3] = 4;
        this.PotionTypeCountsByCategory[4] = 3;
        this.WinScoreMultiplier = 70;
        this.HealthMagnitudeDependentEffectMultiplier = 2f;
        break;
      default:
        // An unhandled enum value is logged and returns the same way, leaving the tables empty.
        ZenmevelDebugging.ZenmevelDebugLogSingleLine("Missing definitions for GeneralDifficulty " + this.Difficulty, Verbosity.Displayed);
        return;
    }
    // Scales the levelled robot count against 50 by the maximum robot level: with 100 levelled
    // robots and Casual's MaxAllowedRobotLevel of 10, 100 / 50 * 10 = 20.
    // GameEntityTypeData.RobotsWithLevels_All must be filled before any record is built; an empty
    // list gives 0.
    this.EnemyLevelsPerDay = Mathf.RoundToInt(GameEntityTypeData.RobotsWithLevels_All.Count / 50f * this.MaxAllowedRobotLevel);
    // The health tables are built first, then the attack tables.
    this.Helper_PopulateMulitplierListByTritileModel(baseValue, normalHealthExponent, this.MaxAllowedRobotLevel, this.NormalRobotHealthMultiplierByLevel);
    this.Helper_PopulateMulitplierListByTritileModel(baseValue, bossHealthExponent, this.MaxAllowedRobotLevel, this.BossRobotHealthMultiplierByLevel);
    this.Helper_PopulateMulitplierListByTritileModel(baseValue, normalAttackExponent, this.MaxAllowedRobotLevel, this.NormalRobotAttackMultiplierByLevel);
    this.Helper_PopulateMulitplierListByTritileModel(baseValue, bossAttackExponent, this.MaxAllowedRobotLevel, this.BossRobotAttackMultiplierByLevel);
    // SortOrder follows the order of the cases above, Casual 1 through Misery 6, and Initialize
    // sorts Sorted by it.
    switch (this.Difficulty)
    {
      case GeneralDifficulty.Casual:
        this.SortOrder = 1;
        break;
      case GeneralDifficulty.Easy:
        this.SortOrder = 2;
        break;
      case GeneralDifficulty.Medium:
        this.SortOrder = 3;
        break;
      case GeneralDifficulty.Hard:
        this.SortOrder = 4;
        break;
      case GeneralDifficulty.Expert:
        this.SortOrder = 5;
        break;
      case GeneralDifficulty.Misery:
        this.SortOrder = 6;
        break;
      default:
        ZenmevelDebugging.ZenmevelDebugLogSingleLine("Missing sort order for GeneralDifficulty " + this.Difficulty, Verbosity.Displayed);
        break;
    }
    // Adding the enum value to a string uses the member's name, so renaming an enum member changes
    // which language keys are looked up.
    this.JustTheName = Language.Current.GetValue("GameDifficulty_JustTheName_" + this.Difficulty);
    this.Name = Language.Current.GetValue("GameDifficulty_" + this.Difficulty);
    this.Description = Language.Current.GetValue("GameDifficultyGroup_Desc_" + descriptionKeyName);
    // The description is built one line at a time: the name first, then the localized group text,
    // then one formatted line per setting.
    this.Description = this.Name + "\n" + this.Description;
    this.Description = this.Description + "\n" + string.Format(Language.Current.GetValue("EnemyLevelsPerDayLine"), this.EnemyLevelsPerDay, GameEntityTypeData.RobotsWithLevels_All.Count);
    this.Description = this.Description + "\n" + string.Format(Language.Current.GetValue("BotRangeIncreasesEveryXLevels"), this.BotRangeIncreasesEveryXLevels);
    this.Description = this.Description + "\n" + string.Format(Language.Current.GetValue("ManufacturingLine"), this.StartingManufacturingLevel, this.ManufacturingLevelIncreasesPerDay);
    // Index 0 of every table is baseValue, so level 1 shows the difficulty's baseValue for both
    // normal and boss (e.g. 2.33 on Medium). The tables must already be built when this line runs.
    this.Description = this.Description + "\n" + string.Format(Language.Current.GetValue("EnemyShieldsScalingExponent"), this.GetShieldMultiplierForLevel(1, false).ToString("0.00"), this.GetShieldMultiplierForLevel(1, true).ToString("0.00"));
    this.Description = this.Description + "\n" + string.Format(Language.Current.GetValue("EnemyAttackScalingExponent"), this.GetAttackMultiplierForLevel(1, false).ToString("0.00"), this.GetAttackMultiplierForLevel(1, true).ToString("0.00"));
    this.Description = this.Description + "\n" + string.Format(Language.Current.GetValue("EnemyAlertRange"), this.EnemyAlertRange);
    // A line is written only when its setting differs from the neutral value (1 for multipliers, 0
    // for day counts), so Casual gets an exo health line but no store price or enemy health line.
    if (this.MultiplierForExoHealth != 1.0)
      this.Description = this.Description + "\n" + string.Format(Language.Current.GetValue("ExoHealthLine"), this.MultiplierForExoHealth.ToString("0.##"));
    if (this.MultiplierForNonBossBotHealth != 1.0)
      this.Description = this.Description + "\n" + string.Format(Language.Current.GetValue("EnemyHealthLine"), this.MultiplierForNonBossBotHealth.ToString("0.##"));
    if (this.HandDesignedBotMixForDays != 0)
      this.Description = this.Description + "\n" + string.Format(Language.Current.GetValue("HandDesignedBotMixForDays"), this.HandDesignedBotMixForDays);
    if (this.NoSpecialSeedingBotsForDays != 0)
      this.Description = this.Description + "\n" + string.Format(Language.Current.GetValue("NoSpecialSeedingBotsForDays"), this.NoSpecialSeedingBotsForDays);
    if (this.StorePurchasePriceMultiplier != 1.0)
      this.Description = this.Description + "\n" + string.Format(Language.Current.GetValue("StorePurchasePriceMultiplierLine"), this.StorePurchasePriceMultiplier.ToString("0.##"));
    this.Description = this.Description + "\n" + string.Format(Language.Current.GetValue("PointsMultiplier"), this.WinScoreMultiplier);
  }

  /// <summary>
  /// Appends numberOfLevelsToPopulate values that rise from baseValue to exponent^levels along
  /// three straight segments: a fifth of the rise over the first third of the indexes, three tenths
  /// over the next third, and the last half over the rest. Example for Casual (base 1, exponent
  /// 1.11, 10 levels): 1.11^10 ≈ 2.839, breakpoints at index 3 (≈1.368) and index 6 (≈1.920), steps
  /// ≈0.123, 0.184 and 0.306, ending at 2.839 on index 9.
  /// </summary>
  private void Helper_PopulateMulitplierListByTritileModel(
    float baseValue,
    float baseTheoreticalExponent,
    int numberOfLevelsToPopulate,
    List<float> listToPopulate)
  {
    // Only the first call on an instance records its exponent; later calls find a value other than
    // -1 and leave it unchanged.
    if ((double) this.debugOnly_BaseNormalRobotHealthExponent == -1.0)
      this.debugOnly_BaseNormalRobotHealthExponent = baseTheoreticalExponent;
    float fullValue = 1f;
    // Repeated multiplication gives baseTheoreticalExponent raised to the number of levels, e.g.
    // 1.11 to the 10th.
    for (int index = 0; index < numberOfLevelsToPopulate; ++index)
      fullValue *= baseTheoreticalExponent;
    float rise = fullValue - baseValue;
    float firstBreakpointValue = baseValue + rise / 5f;
    float secondBreakpointValue = baseValue + rise / 2f;
    float lastLevelValue = baseValue + rise;
    // Levels under 3 make firstBreakpoint zero and divide by zero below, giving infinite or NaN
    // entries.
    int firstBreakpoint = Mathf.CeilToInt((float) (numberOfLevelsToPopulate / 3));
    // The integer division runs before CeilToInt, so both breakpoints are truncated thirds: 10
    // levels give 3 and 6, and 25 levels give 8 and 16.
    int secondBreakpoint = Mathf.CeilToInt((float) (numberOfLevelsToPopulate * 2 / 3));
    int lastLevelIndex = numberOfLevelsToPopulate - 1;
    // Each step is the value change across a segment divided by that segment's index span, so
    // every segment ends exactly on its breakpoint value.
    float firstSegmentStep = (float) (((double) firstBreakpointValue - (double) baseValue) / (double) firstBreakpoint);
    float secondSegmentStep = (float) (((double) secondBreakpointValue - (double) firstBreakpointValue) / (double) (secondBreakpoint - firstBreakpoint));
    float lastSegmentStep = (float) (((double) lastLevelValue - (double) secondBreakpointValue) / (double) (lastLevelIndex - secondBreakpoint));
    // The three loops cover indexes 0 to firstBreakpoint, then up to secondBreakpoint, then up to
    // lastLevelIndex, which together give exactly numberOfLevelsToPopulate entries.
    for (int index = 0; index <= firstBreakpoint; ++index)
    {
      listToPopulate.Add(baseValue + index * firstSegmentStep);
    }
    for (int index = firstBreakpoint + 1; index <= secondBreakpoint; ++index)
    {
      listToPopulate.Add(firstBreakpointValue + (index - firstBreakpoint) * secondSegmentStep);
    }
    for (int index = secondBreakpoint + 1; index <= lastLevelIndex; ++index)
    {
      listToPopulate.Add(secondBreakpointValue + (index - secondBreakpoint) * lastSegmentStep);
    }
  }

  /// <summary>
  /// The flag is set before any record is built, so every later call returns at once, even one made
  /// after a first call that threw partway through.
  /// </summary>
  public static void Initialize()
  {
    if (GeneralDifficultyData.HasInitialized)
      return;
    GeneralDifficultyData.HasInitialized = true;
    // Construction runs from Easy up to, but not including, Length, and each record is stored in
    // Lookup at its enum index.
    for (GeneralDifficulty difficulty = GeneralDifficulty.Easy; (int) difficulty < (int) GeneralDifficulty.Length; ++difficulty)
    {
      GeneralDifficultyData difficultyData = new GeneralDifficultyData(difficulty);
      GeneralDifficultyData.Lookup[(int) difficulty] = difficultyData;
      if (difficultyData != null)
        GeneralDifficultyData.Sorted.Add(difficultyData);
    }
    // Orders the records by SortOrder and uses the enum value only to break ties.
    GeneralDifficultyData.Sorted.Sort((r1, r2) =>
    {
      int result = r1.SortOrder.CompareTo(r2.SortOrder);
      if (result == 0)
        result = r1.Difficulty.CompareTo(r2.Difficulty);
      return result;
    });
    // Writes a CSV of the normal health curve: a Level column, then for each difficulty an "_Old"
    // column with the captured exponent raised to the level and a "_New" column with the table
    // value, for levels 1 up to the highest MaxAllowedRobotLevel.
    ZenmevelCharacterBuffer Output = new ZenmevelCharacterBuffer();
    Output.Add("\"Level\"");
    int highestMaxLevel = 0;
    foreach (GeneralDifficultyData sorted in GeneralDifficultyData.Sorted)
    {
      Output.Add(",").Add(sorted.JustTheName).Add("_Old");
      Output.Add(",").Add(sorted.JustTheName).Add("_New");
      if (highestMaxLevel < sorted.MaxAllowedRobotLevel)
        highestMaxLevel = sorted.MaxAllowedRobotLevel;
    }
    for (int levelIndex = 0; levelIndex < highestMaxLevel; ++levelIndex)
    {
      int level = levelIndex + 1;
      Output.Add(Environment.NewLine);
      Output.Add(level);
      foreach (GeneralDifficultyData sorted in GeneralDifficultyData.Sorted)
      {
        // Commas are written even past a difficulty's maximum level so later columns stay aligned;
        // those cells are simply empty.
        Output.Add(",");
        if (level <= sorted.MaxAllowedRobotLevel)
        {
          float theoreticalExponent = sorted.debugOnly_BaseNormalRobotHealthExponent;
          float exponentialValue = 1f;
          for (int index = 0; index < level; ++index)
            exponentialValue *= theoreticalExponent;
          Output.Add(exponentialValue.ToString("0.00"));
        }
        Output.Add(",");
        if (level <= sorted.MaxAllowedRobotLevel)
          Output.Add(sorted.GetShieldMultiplierForLevel(levelIndex + 1, false).ToString("0.00"));
      }
    }
    Configuration.WriteToInfoFile("BalanceInfo_DifficultyBotScaling.csv", Output.ToString(), false, -1);
  }

  /// <summary>
  /// Maps level 1 to index 0 and clamps: levels of 0 or below read the first entry, and levels past
  /// the table read the last, e.g. level 30 on Easy returns the level-18 value. On a record whose
  /// tables were never built, Count is 0, the index becomes -1 and the list indexer throws.
  /// </summary>
  public float GetShieldMultiplierForLevel(int Level, bool IsBoss)
  {
    List<float> multiplierByLevel = IsBoss ? this.BossRobotHealthMultiplierByLevel : this.NormalRobotHealthMultiplierByLevel;
    int index = Level - 1;
    if (index < 0)
      index = 0;
    if (index >= multiplierByLevel.Count)
      index = multiplierByLevel.Count - 1;
    return multiplierByLevel[index];
  }

  /// <summary>
  /// Uses the same lookup and clamping as GetShieldMultiplierForLevel, but over the attack tables.
  /// </summary>
  public float GetAttackMultiplierForLevel(int Level, bool IsBoss)
  {
    List<float> multiplierByLevel = IsBoss ? this.BossRobotAttackMultiplierByLevel : this.NormalRobotAttackMultiplierByLevel;
    int index = Level - 1;
    if (index < 0)
      index = 0;
    if (index >= multiplierByLevel.Count)
      index = multiplierByLevel.Count - 1;
    return multiplierByLevel[index];
  }
}
