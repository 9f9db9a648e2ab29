using System;

/// <summary>
/// The multiplayer chat line.
/// </summary>
public class ChatPopup : AbstractZenmevelWindow
{
    public static ChatPopup Instance = new ChatPopup();

    private ChatPopup()
    {
        this.DrawLayer = DrawLayer.GUI_ChatPopup;
    }

    public ZenmevelTextbox txtInput = null;

    public void Show()
    {
        throw new NotImplementedException( "[multiplayer]" );
    }
}
