/// <summary>
/// The window shown while a multi-stage process (start-up, generation, loading) runs.
/// </summary>
public class LoadingWindow : AbstractZenmevelWindow
{
    public static LoadingWindow Instance = new LoadingWindow();

    private LoadingWindow()
    {
        this.AllowsDragging = false;
    }

    protected override void SubclassInit()
    {
        this.AddAutosizedOneLineLabel( Language.Current.GetValue( "Loading" ), BitmapFontType.SpaceExplorerBlackOutline, 16f );
        this.SetFromControls();
    }

    /// <summary>
    /// Shown exactly while a multi-stage process runs.
    /// </summary>
    public override void PerformPreGUILogic()
    {
        this.ShouldBeDrawnNextGUIFrame = this.WouldBeShownIfNotBlocked;
    }

    protected override bool SubclassPreRender()
    {
        this.CenterWindow();
        return base.SubclassPreRender();
    }

    /// <summary>
    /// True while a multi-stage process runs, whether or not anything keeps the window from drawing.
    /// </summary>
    public bool WouldBeShownIfNotBlocked
    {
        get { return Game.Instance.CurrentMultiStageProcess != MultiStageProcessType.None; }
    }
}
