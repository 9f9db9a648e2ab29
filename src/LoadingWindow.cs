/// <summary>
/// The window shown while a multi-stage process (start-up, generation, loading) runs.
/// </summary>
public class LoadingWindow : AbstractZenmevelWindow
{
    public static LoadingWindow Instance = new LoadingWindow();

    private LoadingWindow()
    {
    }

    /// <summary>
    /// True while a multi-stage process runs, whether or not anything keeps the window from drawing.
    /// </summary>
    public bool WouldBeShownIfNotBlocked
    {
        get { return Game.Instance.CurrentMultiStageProcess != MultiStageProcessType.None; }
    }
}
