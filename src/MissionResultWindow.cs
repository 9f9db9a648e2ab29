using System;

/// <summary>
/// The summary shown at the end of a mission.
/// </summary>
public class MissionResultWindow : AbstractZenmevelWindow
{
    public static MissionResultWindow Instance = new MissionResultWindow();

    private MissionResultWindow()
    {
    }

    public void ForceClose()
    {
        ShouldBeDrawnNextGUIFrame = false;
    }

    public void AddResultListLine( string Line )
    {
        throw new NotImplementedException( "[turns]" );
    }

    public void ExitCurrentMission()
    {
        throw new NotImplementedException( "[turns]" );
    }
}
