/// <summary>
/// Message log display modes; Off is 0, the enum's default value.
/// </summary>
public enum MessageLogScale
{
    Off,
    Normal,
    Disappears,
    Full
}
