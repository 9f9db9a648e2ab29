/// <summary>
/// Lists the saved games to load.
/// </summary>
public class LoadGameMenu : AbstractZenmevelWindow
{
    public static LoadGameMenu Instance = new LoadGameMenu();

    private LoadGameMenu()
    {
    }
}
