using System.Collections.Generic;

/// <summary>
/// Counts kept together and saved with their owner: the installation's (GameSettings.AllTimeStatistics,
/// which records the achievements earned) or one faction's in a PlayerProfile.
/// </summary>
public class StatisticSet
{
    public StatisticsSetType Type;
    public int TotalKills = 0;
    public int TotalDeaths = 0;
    public readonly Dictionary<AchievementType, bool> Achievements = new Dictionary<AchievementType, bool>();

    public StatisticSet(StatisticsSetType Type)
    {
        this.Type = Type;
    }

    /// <summary>
    /// Records an earned achievement in the installation's statistics and saves the settings at once.
    /// </summary>
    public static void AddAchievement(AchievementType Type)
    {
        Game.Instance.GameSettings.AllTimeStatistics.Achievements[Type] = true;
        Game.Instance.GameSettings.SaveToDisk();
    }

    public static void ClearAllAchievements()
    {
        Game.Instance.GameSettings.AllTimeStatistics.Achievements.Clear();
    }
}
