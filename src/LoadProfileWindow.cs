using System;

/// <summary>
/// Chooses or creates the local player profile.
/// </summary>
public class LoadProfileWindow : AbstractZenmevelWindow
{
    public static LoadProfileWindow Instance = new LoadProfileWindow();

    private LoadProfileWindow()
    {
    }

    public void Show( bool IsAtGameStart )
    {
        throw new NotImplementedException( "[start]" );
    }
}
