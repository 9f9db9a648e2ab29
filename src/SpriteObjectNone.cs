/// <summary>
/// A sprite drawn with no UV settings (no flip or skew).
/// </summary>
public class SpriteObjectNone
{
}
