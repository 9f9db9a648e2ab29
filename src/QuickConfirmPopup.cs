/// <summary>
/// A small modal question answered with the mouse anywhere on the map: the game sends a right click
/// to HandleConfirmClick and a left click to HandleCancelClick. Nothing in the game asks one yet.
/// </summary>
public class QuickConfirmPopup : AbstractZenmevelWindow
{
    public static QuickConfirmPopup Instance = new QuickConfirmPopup();

    private QuickConfirmPopup()
    {
        IsPopupAndShouldPreventOtherInput = true;
        IsPaletteStyleWindow = true;
        this.DrawLayer = DrawLayer.GUI_LesserPopups;
    }

    public void HandleConfirmClick()
    {
        ShouldBeDrawnNextGUIFrame = false;
    }

    public void HandleCancelClick()
    {
        ShouldBeDrawnNextGUIFrame = false;
    }
}
