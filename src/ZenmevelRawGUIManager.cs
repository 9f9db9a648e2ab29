/// <summary>
/// Raw GUI zones take the mouse ahead of the windows, and mouse-up listeners ask for the next
/// release. No window of this game registers either, so nothing here ever uses the mouse and the
/// windows and the game keep it.
/// </summary>
public class ZenmevelRawGUIManager
{
    public static readonly ZenmevelRawGUIManager Instance = new ZenmevelRawGUIManager();

    public bool LetZonesProcessMouseInput( ZenmevelMouseInput Mouse )
    {
        return false;
    }

    public bool LetNextMouseUpListenersProcessMouseUp( ZenmevelMouseInput Mouse )
    {
        return false;
    }

    public void ReinitializeForNewGame()
    {
    }
}
