using UnityEngine;

/// <summary>
/// The city map's bar along the bottom of the screen; a HUD window. It shows itself whenever the
/// city map is up, and shows the tooltip of what it or the hovered city-map node stands for every
/// frame it is hovered; with no button to align to, the tooltip sits above this bar.
/// </summary>
public class CityBottomBarWindow : AbstractZenmevelWindow
{
    public static CityBottomBarWindow Instance = new CityBottomBarWindow();

    private ZenmevelButton commanderButton = null;
    private ZenmevelButton hqButton = null;
    private ZenmevelButton storeButton = null;
    private ZenmevelButton customizeButton = null;

    private CityBottomBarWindow()
    {
        this.DrawLayer = DrawLayer.GUI_SubMainWindows;
        this.IsPaletteStyleWindow = true;
        this.AllowsDragging = false;
        this.CanBeAutoClosed = false;
    }

    /// <summary>
    /// The HUD shows while a game runs, outside loading, cutscenes and the store and customization
    /// screens; this bar on the city map, the mission sidebar in a mission.
    /// </summary>
    public static bool GetShouldHUDBeShown()
    {
        return ( Game.Instance.RunStatus == RunStatus.Running || Game.Instance.RunStatus == RunStatus.Paused ) &&
               Game.Instance.CurrentMultiStageProcess == MultiStageProcessType.None && Game.Instance.ShowGameHUD &&
               !Game.Instance.IsBlockingWindowShowing && Cutscene.CurrentScene == null;
    }

    /// <summary>
    /// Whether the mouse is on the map itself, not on a window or behind one that blocks it.
    /// </summary>
    public static bool GetIsMouseOverMap()
    {
        return !ZenmevelMouseInput.Instance.InsideGUIWindow && !ZenmevelGUIManager.Instance.GetHasOpenWindow( false, true, true );
    }

    protected override void SubclassInit()
    {
        BeginRow();
        commanderButton = AddTooltipButton( 200, SpecialtyTooltipEdgeCaseType.CommanderButton, null );
        AddTooltipButton( 150, SpecialtyTooltipEdgeCaseType.EnemyForcesButton, null ).SetText( Language.Current.GetValue( "RobotCommandTooltip_Header" ) );
        hqButton = AddTooltipButton( 150, SpecialtyTooltipEdgeCaseType.HQButton, null );
        storeButton = AddTooltipButton( 150, SpecialtyTooltipEdgeCaseType.StoreButton, delegate( bool RightClick ) {
            StoreWindow.Instance.Show();
        } );
        customizeButton = AddButton( 150, 40, Language.Current.GetValue( "CustomizeExos" ), delegate( bool RightClick ) {
            ExoCustomizationWindow.Instance.ReShow();
        } );
        EndRow();
        SetFromControls();
    }

    private ZenmevelButton AddTooltipButton( int Width, SpecialtyTooltipEdgeCaseType EdgeCase, ZenmevelButtonClickDelegate ClickDelegate )
    {
        ZenmevelButton button = AddButton( Width, 40, "", ClickDelegate );
        button.SetMouseoverDelegate( delegate() {
            SpecialtyTooltip.Instance.ShowDataFor( EdgeCase, null, AnchorLocation.Up, false );
        } );
        return button;
    }

    public override void PerformPreGUILogic()
    {
        this.ShouldBeDrawnNextGUIFrame = GetShouldHUDBeShown() && !World.Instance.GetIsInMission();
    }

    /// <summary>
    /// The hovered node's tooltip is asked for here, before the tooltip is prepared, so that it is
    /// drawn in this same frame.
    /// </summary>
    protected override bool SubclassPreRender()
    {
        if ( WorldMapTile.CityMapNodeBeingHoveredOver != null && GetIsMouseOverMap() )
            SpecialtyTooltip.Instance.ShowDataFor( WorldMapTile.CityMapNodeBeingHoveredOver, false );
        commanderButton.SetText( World.Instance.CommanderData.Name );
        hqButton.SetText( string.Format( Language.Current.GetValue( "HQHealthButton" ), World.Instance.HQHealth, World.Instance.Difficulty.MaxHQHealth ) );
        storeButton.SetText( string.Format( Language.Current.GetValue( "PartShopButton" ), World.Instance.Credits ) );
        this.CenterBottomLeftWindow( Mathf.RoundToInt( ( Game.Instance.ActualWidth - this.windowBoxBounds.width ) / 2f ), 0 );
        return base.SubclassPreRender();
    }
}
