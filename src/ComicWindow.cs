/// <summary>
/// Shows the story comic pages.
/// </summary>
public class ComicWindow : AbstractZenmevelWindow
{
    public static ComicWindow Instance = new ComicWindow();

    private ComicWindow()
    {
    }
}
