using System;

/// <summary>
/// Names and writes a save.
/// </summary>
public class SaveGameWindow : AbstractZenmevelWindow
{
    public static SaveGameWindow Instance = new SaveGameWindow();

    private SaveGameWindow()
    {
    }

    /// <summary>
    /// Writes the world to the save of that name.
    /// </summary>
    public void DoSave( string SaveName, bool IsAutosave, bool QuitAfterSaving )
    {
        throw new NotImplementedException( "[world]" );
    }
}
