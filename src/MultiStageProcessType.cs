/// <summary>
/// A long task done over several frames, one at a time.
/// </summary>
public enum MultiStageProcessType
{
    None,
    GameInit
}
