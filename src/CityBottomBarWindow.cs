/// <summary>
/// The city map's bar along the bottom of the screen; a HUD window.
/// </summary>
public class CityBottomBarWindow : AbstractZenmevelWindow
{
    public static CityBottomBarWindow Instance = new CityBottomBarWindow();

    private CityBottomBarWindow()
    {
        this.DrawLayer = DrawLayer.GUI_SubMainWindows;
    }
}
