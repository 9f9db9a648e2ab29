/// <summary>
/// Three choices for an exo exit: never ignore it, always ignore it, or ignore it only in the named
/// condition.
/// </summary>
public enum IgnoreExoExitType
{
    DoNotIgnore,
    CompletelyIgnore,
    IgnoreIfExitingNotOnlyCondition
}
