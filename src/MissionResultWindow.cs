using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The summary shown at the end of a mission (and of a campaign): what was won and lost, one line
/// each, and the way back to the city map.
/// </summary>
public class MissionResultWindow : AbstractZenmevelWindow
{
    public static MissionResultWindow Instance = new MissionResultWindow();

    /// <summary>The lines since the window was last shown, in order.</summary>
    public readonly List<string> ResultLines = new List<string>();
    private ZenmevelLabel label;
    private ZenmevelButton btnExit;

    private MissionResultWindow()
    {
        IsPopupAndShouldPreventOtherInput = true;
        IsPaletteStyleWindow = true;
        this.DrawLayer = DrawLayer.GUI_MainPopupOnly;
    }

    protected override void SubclassInit()
    {
        label = AddLabel( 20, 20, "" );
        btnExit = AddButton( 250, 40, Language.Current.GetValue( "ReturnToCityMap" ), delegate( bool WasRightClick ) { this.ExitCurrentMission(); } );
    }

    /// <summary>Starts an empty list under the header.</summary>
    public void Show( string Header )
    {
        Init();
        ToolbarText = Header;
        this.ResultLines.Clear();
        this.Layout();
        ShouldBeDrawnNextGUIFrame = true;
    }

    public void ForceClose()
    {
        ShouldBeDrawnNextGUIFrame = false;
    }

    public void AddResultListLine( string Line )
    {
        this.ResultLines.Add( Line );
        if ( HasInitialized )
            this.Layout();
    }

    /// <summary>The lines word-wrapped at 500 pixels, the button centred below them.</summary>
    private void Layout()
    {
        string Text = string.Join( "\n", this.ResultLines.ToArray() );
        ZenmevelSize TextSize = Game.Instance.renderer.MeasureAndWordWrapSpriteText( ref Text, 500, BitmapFontType.MirForParagraphs, 14 );
        label.SetText( Text, BitmapFontType.MirForParagraphs, 14 );
        label.childBounds = new Rect( 20, 20, Mathf.Max( TextSize.Width, 250 ), TextSize.Height );
        btnExit.childBounds.x = label.childBounds.x + ( label.childBounds.width - 250 ) / 2;
        btnExit.childBounds.y = label.childBounds.yMax + 10;
        SetFromControls( 20, 20, true );
        CenterWindow();
    }

    /// <summary>Closes the window and, during a mission, leaves it for the city map.</summary>
    public void ExitCurrentMission()
    {
        this.ForceClose();
        if ( !World.Instance.GetIsInMission() )
            return;
        World.Instance.ClearAllMissionLevelData();
        World.Instance.CenterOnCurrentSelectedUnit( false, true );
    }
}
