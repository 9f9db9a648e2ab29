/// <summary>
/// The developer's debug window.
/// </summary>
public class DeveloperHijinksWindow : AbstractZenmevelWindow
{
    public static DeveloperHijinksWindow Instance = new DeveloperHijinksWindow();

    private DeveloperHijinksWindow()
    {
    }

    /// <summary>
    /// Show and Close only set whether the window is drawn from the next GUI frame on.
    /// </summary>
    public void Show()
    {
        ShouldBeDrawnNextGUIFrame = true;
    }

    public void Close()
    {
        ShouldBeDrawnNextGUIFrame = false;
    }
}
