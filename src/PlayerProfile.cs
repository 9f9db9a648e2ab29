using System.IO;

/// <summary>
/// One player's profile: the name other players see and the kills and deaths per faction, kept in
/// Profiles/&lt;name&gt;.txt in the per-user folder in the format of GameSettings.
/// </summary>
public class PlayerProfile
{
    public string ProfileName;
    public StatisticSet RedStats = new StatisticSet(StatisticsSetType.PerProfile);
    public StatisticSet BlueStats = new StatisticSet(StatisticsSetType.PerProfile);
    public StatisticSet YellowStats = new StatisticSet(StatisticsSetType.PerProfile);

    public PlayerProfile(string ProfileName)
    {
        this.ProfileName = ProfileName;
    }

    private static string GetPath(string ProfileName)
    {
        return Configuration.GetLocalApplicationDataFolder() + "Profiles/" + ProfileName + ".txt";
    }

    /// <summary>
    /// Null when no profile of that name was saved.
    /// </summary>
    public static PlayerProfile LoadFromDisk(string ProfileName)
    {
        string path = GetPath(ProfileName);
        if (!File.Exists(path))
            return null;
        PlayerProfile profile = new PlayerProfile(ProfileName);
        GameSettings.ReadFieldsFromFile(profile, path);
        return profile;
    }

    public void SaveToDisk()
    {
        GameSettings.WriteFieldsToFile(this, GetPath(this.ProfileName));
    }
}
