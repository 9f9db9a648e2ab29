/// <summary>
/// The game's settings.
/// </summary>
public class SettingsMenu : AbstractZenmevelWindow
{
    public static SettingsMenu Instance = new SettingsMenu();

    private SettingsMenu()
    {
    }
}
