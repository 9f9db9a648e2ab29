using System;

/// <summary>
/// The achievements, one tab per AchievementsWindowTab.
/// </summary>
public class AchievementsWindow : AbstractZenmevelWindow
{
    public static AchievementsWindow Instance = new AchievementsWindow();

    private AchievementsWindow()
    {
    }

    public enum AchievementsWindowTab
    {
        Achievements
    }

    public void Show( AchievementsWindowTab Tab )
    {
        throw new NotImplementedException( "[menus]" );
    }
}
