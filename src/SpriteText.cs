/// <summary>
/// Sprite text as the renderer lays it out.
/// </summary>
public class SpriteText
{
    /// <summary>
    /// Where a line sits against the given x: Left starts there, Right ends there.
    /// </summary>
    public enum Alignment_Type
    {
        Left,
        Right
    }
}
