using System.Collections.Generic;

/// <summary>
/// The achievements, one tab per AchievementsWindowTab: each one Achievement lists in display
/// order, lit (its On image, gold text) once this installation has it, dimmed otherwise; hovering
/// one shows its description.
/// </summary>
public class AchievementsWindow : AbstractZenmevelWindow
{
    public static AchievementsWindow Instance = new AchievementsWindow();

    public ZenmevelFlowButtons lstAchievements;

    private AchievementsWindow()
    {
        AllowsDragging = false;
        IsPaletteStyleWindow = true;
        AllowsKeyboardNavigation = true; //takes the cancel key while shown
    }

    public enum AchievementsWindowTab
    {
        Achievements
    }

    protected override void SubclassInit()
    {
        lstAchievements = AddFlowButtons( 736, 520, 240, 100, null, null, ( TextLine Item ) =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip( (string)Item.Tag, TooltipLinePriorityType.Normal );
        } );
        lstAchievements.TextOffsetY = -18;
        CancelControl = AddButton( 150, 30, Language.Current.GetValue( "Close" ), ( bool WasRightClick ) => Close() );
        SetFromControls();
    }

    /// <summary>
    /// Refills the list from the achievements recorded so far, so one earned since the last showing
    /// is lit.
    /// </summary>
    public void Show( AchievementsWindowTab Tab )
    {
        Init();
        ToolbarText = Language.Current.GetValue( "AchievementsWindowTab_" + Tab );
        List<TextLine> lines = new List<TextLine>();
        for ( int i = 0; i < Achievement.AchievementTypesInDisplayOrder.Count; i++ )
        {
            Achievement achievement = Achievement.Achievements[Achievement.AchievementTypesInDisplayOrder[i]];
            if ( !achievement.IsToBeDisplayed )
                continue;
            bool isComplete = Achievement.GetIsAlreadyComplete( achievement.Type );
            TextLine line = new TextLine( isComplete ? achievement.OnImage : achievement.OffImage, achievement.Name, BitmapFontType.SpaceExplorerBlackOutline,
                                          13f, isComplete ? ColorMath.Gold : ColorMath.LessDarkGray, 240, achievement.Description );
            line.AddBackgroundBoxTypes( Game.defButtonDark, Game.defButtonHighlighted );
            lines.Add( line );
        }
        lstAchievements.SetItems( lines );
        CenterWindow();
        ShouldBeDrawnNextGUIFrame = true;
    }

    /// <summary>
    /// Back to the escape menu when a game runs (it refuses to open otherwise).
    /// </summary>
    private void Close()
    {
        ShouldBeDrawnNextGUIFrame = false;
        EscapeMenu.Instance.Show();
    }
}
