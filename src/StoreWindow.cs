using System;

/// <summary>
/// The parts store of the city map.
/// </summary>
public class StoreWindow : AbstractZenmevelWindow
{
    public static StoreWindow Instance = new StoreWindow();

    private StoreWindow()
    {
    }

    public void Show()
    {
        throw new NotImplementedException( "[hud]" );
    }

    /// <summary>
    /// An ability changed the parts or credits the store shows.
    /// </summary>
    public void HandleNotificationOfChangeFromAbilityProcessing()
    {
        throw new NotImplementedException( "[hud]" );
    }
}
